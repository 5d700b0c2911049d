/*
 * Drives the player's camera and gun. It gives a third-person orbit around lookCamTarget that
 * turns the player while moving, and an over-the-shoulder view while Fire2 is held. It also pulls
 * the camera in on collisions and fires hitscan shots from a magazine and reserve shown on a text
 * counter. Each frame, Update re-finds missing player, body and UserInterface references, then
 * reads the mouse, updates the counter, places the camera, handles aiming and shooting, and
 * corrects for collisions. GameManager sets Stop to free the cursor under menus; AmmoBox and
 * respawning add reserve ammo.
 */
using TMPro;
using UnityEngine;



public class PlayerCamera : MonoBehaviour
{
    [Header("Fov Options")]
    public float aimFov = 40;
    public float tpsFov = 60;

    public float distance = 3f;
    public float sensitivity = 2f;
    public float rotationSpeed = 500f;
    public float lampSpeed = 0.1f;

    [Header("Camera Options")]
    public bool isAiming;
    /// <summary>
    /// Mouse yaw and pitch summed in degrees; TakeInput clamps pitch to -40..50.
    /// </summary>
    float currentX;
    float currentY;

    [Header("Camera Targets")]
    public Transform aimCamTarget;    
    public Transform lookCamTarget;   

    [Header("Camera Collision")]
    public int maxCollisionDistance = 590;
    public LayerMask collisionLayer;
    float colliderXYOffset = -0.1f;
    float hitDistance;

    [Header("References")]
    CharacterMovementScript characterMovementScript;
    Transform playerTransform;
    GameObject playerBody;
    Camera cam;

    //Shooting
    [Header("Shooting")]
    public GameObject weapon;
    public GameObject weaponPosition;
    public int magazineSize = 30;
    /// <summary>
    /// Reserve ammo outside the magazine, filled by AmmoBox and set to 300 on respawn.
    /// </summary>
    public int totalAmmoCount;
    int ammoInMagazine;
    public float shootingRate = 0.1f;
    //__________________//

    public GameObject bulletPrefab;  
    public Transform firePoint;
    public float bulletSpeed = 30f;
    public int bulletDamage = 10;

    /// <summary>
    /// Seconds until the next shot is allowed: set to shootingRate after a shot and counted down in
    /// Update.
    /// </summary>
    float currentShootingRate;
    
    [Header("UI")]
    public GameObject crossHair;
    public TextMeshProUGUI bulletCounter;
    [HideInInspector] public bool Stop;
    public UserInterface UI;
    void Start()
    {
        InitializeCamera();
        InitializeAmmo();  
        UpdateUI();
    }

    void Update()
    {
        // Re-finds the references once the Player or body object has been destroyed and replaced.
        if (playerTransform == null || playerBody == null)
        {
            InitializeCamera();
        }

        if (UI == null)
        {
            GameObject userInterfaceObject = GameObject.FindWithTag("User Interface");
            if (userInterfaceObject != null)
            {
                UI = userInterfaceObject.GetComponent<UserInterface>();
            }
        }

        WeaponModel();
        TakeInput();
        UpdateUI();
        HandleCameraMovement();
        HandleAiming();
        CameraCollision();

        if(currentShootingRate > 0)
        {
            currentShootingRate -= Time.deltaTime;
        }
        Pause();

    }
    void InitializeCamera()
    {
        playerBody = GameObject.FindWithTag("PlayerBody");
        playerTransform = GameObject.FindWithTag("Player").transform;
        characterMovementScript = playerTransform.GetComponent<CharacterMovementScript>();
        cam = GetComponent<Camera>();
    }
    void InitializeAmmo()
    {
        //find bullet counter
        ammoInMagazine = magazineSize;
        bulletCounter = GameObject.FindWithTag("BulletCounter").GetComponent<TextMeshProUGUI>();
        crossHair = GameObject.FindWithTag("Crosshair");

    }
    void WeaponModel()
    {
        if (isAiming)
        {
            weapon.transform.position = weaponPosition.transform.position;

            // While aiming, the gun snaps to weaponPosition and eases toward the aim rotation plus
            // a fixed offset; lampSpeed 0.1 covers a tenth of the remaining angle each frame.
            weapon.transform.rotation = Quaternion.Lerp(weapon.transform.rotation, aimCamTarget.rotation * Quaternion.Euler(new Vector3(-90, 75, 0)), lampSpeed);
        }
        
    }
    void Pause()
    {
        if (!Stop)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

    }
    void UpdateUI()
    {
        // Reserve first, then magazine, e.g. 270/30.
        bulletCounter.SetText($"{totalAmmoCount}/{ammoInMagazine}");
    }
    void TakeInput()
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        currentX += mouseX * sensitivity;
        currentY -= mouseY * sensitivity;
        currentY = Mathf.Clamp(currentY, -40f, 50f); //clamp mouse vertical movement

        isAiming = Input.GetButton("Fire2");

        // Field of view switches between the two values with no blend.
        cam.fieldOfView = isAiming ? aimFov : tpsFov;
    }
    void HandleCameraMovement()
    {
        if (!isAiming)
        {
            TpsCamera();
        }
        else
        {
            AimCamera();
        }
    }
    void TpsCamera()
    {
        // camera movement
        Vector3 offset = new Vector3(0, 0, -distance);
        // The offset behind the target is rotated by pitch and yaw; with distance 3 and both
        // angles 0, the camera sits 3 units behind lookCamTarget along -z.
        Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
        
        transform.position = lookCamTarget.position + rotation * offset;
        transform.LookAt(lookCamTarget.position);

        //camera orentation
        if (characterMovementScript.isMoving)
        {
            Quaternion cameraHorTarget = Quaternion.LookRotation(transform.forward);
            // Keeps only yaw so the player turns flat toward the view direction, at most
            // rotationSpeed degrees per second.
            cameraHorTarget.eulerAngles = new Vector3(0, cameraHorTarget.eulerAngles.y,0);
            playerTransform.rotation = Quaternion.RotateTowards(playerTransform.rotation, cameraHorTarget, rotationSpeed * Time.deltaTime);
        }
    }
    void AimCamera()
    {
        // Each frame the camera moves lampSpeed of the way toward the aim point, so the easing
        // depends on frame rate.
        transform.position = Vector3.Lerp(transform.position, aimCamTarget.position, lampSpeed);
        transform.rotation = Quaternion.Lerp(transform.rotation, aimCamTarget.rotation, lampSpeed);

        // Mouse pitch goes on the aim target while its yaw follows the player, which takes its yaw
        // straight from currentX below.
        aimCamTarget.rotation = Quaternion.Euler(currentY, playerTransform.eulerAngles.y, 0);

        // character orientation
        playerTransform.rotation = Quaternion.Euler(0, currentX, 0);

        float targetYRotation = transform.eulerAngles.y;
        playerBody.transform.rotation = Quaternion.Euler(0, targetYRotation, 0);

    }
    void HandleAiming()
    {
        if (!isAiming)
        {
            crossHair.SetActive(false);
        }
        else
        {
            crossHair.SetActive(true);
            RaycastHit hit;
            // onTarget keeps its last value when nothing is hit within 100 units.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100f))
            {
                if (hit.transform.CompareTag("Enemy"))
                {
                    UI.onTarget = true;

                }
                else
                {
                    UI.onTarget = false; 
                }
            }

            // Shooting and reloading are possible only while aiming.
            HandleShooting();
        }
    }
    void HandleShooting()
    {
        if (Input.GetButton("Fire1") && CanShoot())
        {
            ShootRay();
            currentShootingRate = shootingRate;
        }
        if (Input.GetButtonDown("Reload") && CanReload())
        {
            Reload();
        }
    }
    bool CanShoot()
    {
        return ammoInMagazine > 0 && currentShootingRate <= 0;
    }
    bool CanReload()
    {
        // Reload is refused when the magazine is full or the reserve is empty.
        return ammoInMagazine != magazineSize && totalAmmoCount > 0;
    }
    void Reload()
    {
        // Loads only what the reserve holds: a 30-round magazine with 12 left and 5 in reserve
        // loads 5, leaving 17 and 0.
        int ammoToReload = Mathf.Min(magazineSize -ammoInMagazine, totalAmmoCount);
        ammoInMagazine += ammoToReload;
        totalAmmoCount -= ammoToReload;
        
        UpdateUI();
    }
    void ShootRay()
    {
        ammoInMagazine--;
        UpdateUI();

        // Aims from the screen center, where the crosshair is, not from the mouse position.
        Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

        // The bullet object is visual and removed after 2 seconds; damage comes from the raycast
        // below, limited to collisionLayer and 100 units.
        GameObject bullet = Instantiate(bulletPrefab, firePoint.position, Quaternion.LookRotation(ray.direction));
        bullet.GetComponent<Rigidbody>().AddForce(ray.direction * bulletSpeed, ForceMode.Impulse);

        Destroy(bullet, 2);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f, collisionLayer))
        {
            if (hit.transform.CompareTag("Enemy"))
            {
                hit.transform.GetComponent<Enemy>()?.TakeDamage(bulletDamage);
            }
        }
    }
    //very very buggy code // shifted around camera based on collison 
    void CameraCollision()
    {
        // Casts from the player toward the camera. When collisionLayer geometry lies between them
        // and the player is not aiming, the camera moves to the hit point, lifted 0.5 and shifted
        // 0.1 toward the player on x and z. This overrides the orbit position set earlier in the
        // same frame.
        Vector3 origin = transform.position;
        Vector3 direction = origin - playerTransform.position;
        float distance = direction.magnitude;

        RaycastHit hit;
        if (Physics.Raycast(playerTransform.position, direction.normalized, out hit, distance, collisionLayer))
        {
            hitDistance = Vector3.Distance(playerTransform.position, hit.point);
            
            if (hit.collider != null && isAiming == false && hitDistance <= maxCollisionDistance)
            {
                transform.position = new Vector3(hit.point.x + (direction.normalized.x * colliderXYOffset), 
                    hit.point.y + 0.5f, hit.point.z + (direction.normalized.z * colliderXYOffset));
            }
        }
    }
    /// <summary>
    /// Only the reserve grows; Reload moves rounds into the magazine.
    /// </summary>
    public void AddAmmo(int amount)
    {
        totalAmmoCount += amount;

        Debug.Log($"Ammo collected! Current ammo: {totalAmmoCount}");
    }

}
