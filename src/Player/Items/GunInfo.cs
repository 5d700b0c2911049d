/*
 * Holds per-gun settings as inspector data: fire mode, scope and its field of view, fire rate,
 * ammo counts, fire point, and bullet damage, force, speed, prefab and sound.
 */
using UnityEngine;


public class GunInfo : MonoBehaviour
{
    [Tooltip("True is full auto. False is semi auto")]
    public bool shootingMod;//true is full || false is single shot
    public bool hasScope;
    public float shootingRate;
    public int totalAmmoCount;
    public float scopeFOV = 60;


    public Transform firePoint;
    public int magazineSize;
    public int ammoInMagazine;

    public int BulletDamage;
    public float BulletForce;
    public float BulletSpeed;
    public GameObject bulletPrefab;
    public AudioClip shotSound1;


}
