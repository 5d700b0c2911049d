/*
 * A spinning pickup; when a Player-tagged collider enters its trigger, it adds ammoAmount to a
 * PlayerCamera in that object's children and destroys itself, but stays if none is found.
 */
using UnityEngine;

public class AmmoBox : MonoBehaviour
{
    public int ammoAmount = 180;
    public float spinAmount;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerCamera playerCamera = other.GetComponentInChildren<PlayerCamera>();

            if (playerCamera != null)
            {
                playerCamera.AddAmmo(ammoAmount);
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {
        transform.Rotate(spinAmount * Time.deltaTime, spinAmount * Time.deltaTime, 0);
    }
}
