/*
 * Moves the player with a CharacterController each frame from axis input: walking or sprinting
 * relative to the object's facing, plus gravity and jumping. It also sets animator flags on a
 * separate PlayerBody-tagged object. It reads the MainCamera's PlayerCamera so that aiming blocks
 * body turning and starting a sprint. TakeDamage lowers Health and reports death to the
 * GameManager.
 */
using UnityEngine;

public class CharacterMovementScript : MonoBehaviour
{
    [Header("Speed Options")]
    public float walkSpeed = 6;
    public float sprintSpeed = 10;
    public float jumpPower = 20;
    public float Health = 100;
    private float movementSpeed;  // Current movement speed
    float gravity = -9.81f;

    private Vector3 movement;
    private float verticalVelocity;

    [Header("Player Checks")]
    [HideInInspector] public bool isMoving;
    [HideInInspector] public bool isSprinting;
    bool isGrounded;

    [Header("References")]
    CharacterController characterController;
    GameObject PlayerBody;
    Animator animator;
    PlayerCamera cam;
  
    void Start()
    {
        PlayerBody = GameObject.FindWithTag("PlayerBody");
        animator = PlayerBody.GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
        cam = GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>();
        movementSpeed = walkSpeed;  
    }

    void Update()
    {
        Walk();
        Sprint();
        Gravity();
        Grounded();
        Jump();
        Animate();
    }

    void Walk()
    {
        float hor = Input.GetAxis("Horizontal");
        float ver = Input.GetAxis("Vertical");
        // Normalizing makes diagonal and partial input move at full movementSpeed, so isMoving
        // below is false only when there is no input.
        movement = (transform.right * hor + transform.forward * ver).normalized;
        movement *= movementSpeed;
        characterController.Move(movement * Time.deltaTime);
        isMoving = movement.magnitude >= 0.1f;

        //orientation
        if (!cam.isAiming && isMoving)
        {
            // Turns only the visible body toward the world move direction; moving along +x gives
            // Atan2(1, 0) = 90 degrees.
            float targetAngle = Mathf.Atan2(movement.x, movement.z) * Mathf.Rad2Deg;
            Quaternion targetRotation = Quaternion.Euler(0f, targetAngle, 0f);
            PlayerBody.transform.rotation = targetRotation;
        }
    }
    void Sprint()
    {

        if (Input.GetButton("Sprint") && isMoving && !isSprinting && !cam.isAiming)
        {
            isSprinting = true;
            movementSpeed = sprintSpeed;
        }

        // Sprint ends only on button release; stopping or aiming while the button is held keeps
        // sprint speed.
        if (isSprinting && !Input.GetButton("Sprint"))  
        {
            isSprinting = false;
            movementSpeed = walkSpeed;  
        }
    }
    void Gravity()
    {
        // A small fixed downward speed keeps the controller pressed to the ground, so isGrounded
        // stays true and the fall speed does not build up while standing.
        if(isGrounded && verticalVelocity < 0)
        {
            verticalVelocity = -2;
        }
        verticalVelocity += gravity * Time.deltaTime;
        Vector3 gravityMovement = new Vector3(0, verticalVelocity, 0);
        characterController.Move(gravityMovement * Time.deltaTime);
    }

    void Grounded()
    {
        isGrounded = characterController.isGrounded;
        if (isGrounded && verticalVelocity < 0)
        {
            verticalVelocity = -2;
        }
    }
    void Animate()
    {

        animator.SetBool("isMoving", isMoving && !isSprinting);
        animator.SetBool("isSprinting", isMoving && isSprinting);
    }
      void Jump()
    { 
        if(Input.GetButtonDown("Jump") && isGrounded)
        {
            // Treats jumpPower as height in v = sqrt(2gh): 20 gives sqrt(20 * 2 * 9.81) ≈ 19.8
            // units per second, applied from the next Gravity call.
            verticalVelocity = Mathf.Sqrt(jumpPower * -2 * gravity);
        }
    }
    public void TakeDamage(float damage)
    {
        Health -= damage;
        // GameManager.RespawnPlayer sets Health back to 100 after a death.
        if(Health <= 0)
        {
            Die();

        }
    }
    void Die()
    {
        GameObject.FindWithTag("GameController").GetComponent<GameManager>().PlayerDied();


    }

}
