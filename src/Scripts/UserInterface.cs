/*
 * Each frame, colours the crosshair dot's Image with hit or noHit depending on onTarget, which
 * nothing in this class changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class UserInterface : MonoBehaviour
{
    [Header("Crosshair")]
    public GameObject crossHairDot;
    [HideInInspector] public bool onTarget = false;
    public Color32 hit;
    public Color32 noHit;
    GameObject cam;
    void Start()
    {
        cam = GameObject.FindWithTag("MainCamera");
    }


    // Update is called once per frame
    void Update()
    {
        Crosshair();
    }

    void Crosshair()
    {
        // crossHairDot must carry an Image component, which is looked up again on every frame.
        crossHairDot.GetComponent<Image>().color = (onTarget) ? hit : noHit;
    }
}
