/*
 * Chases the Player-tagged object with a NavMeshAgent and hits it with a delayed overlap-sphere
 * attack on a cooldown. Movement and attack both pause while an attack coroutine runs. Walkers use
 * walkSpeed and are worth 60 points; sprinters use runSpeed and are worth 120. The worth is added
 * to the GameManager score on death.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    public float health = 100f;
    public float damage = 20f;
    public float coolDown = 1.5f;
    public float walkSpeed = 1;
    public float runSpeed = 5;
    public float attackRange = 1.5f;
    [Tooltip("False = Sprinter | True = Walker")]
    public bool walker;
    
    public GameObject attackPoint;
    public LayerMask targetLayer;
    public NavMeshAgent agent;
    public Animator anim;
    GameObject target;
    GameManager gm;

    float currentCoolDown;
    float worth;

    bool isAttacking;
    void Start()
    {
        target = GameObject.FindWithTag("Player");
        gm = GameObject.FindWithTag("GameController").GetComponent<GameManager>();
        CalculateWorth();
    }

    void Update()
    {

       HandleMovement();
       HandleAttack();
        
    }
    void CalculateWorth() //based on movement type
    {
        worth = 60;
        
        if (walker == false)
        {
            worth *= 2;

        }
        // Sets the first destination; a failed path is only logged.
        if (agent.SetDestination(target.transform.position))
        {
            Debug.Log("Destination set successfully");
        }
        else
        {
            Debug.Log("Destination can't be reached");
        }

    }
    void HandleMovement()
    {
        if (isAttacking || target == null) return;

        agent.speed = walker ? walkSpeed : runSpeed;
        anim.SetBool("Walking", agent.velocity.magnitude > 0.1f);
        // Running is set only above walkSpeed, which a walker's agent speed cap keeps it from
        // exceeding.
        anim.SetBool("Running", agent.velocity.magnitude > walkSpeed);

        if (Vector3.Distance(transform.position, target.transform.position) > attackRange)
        {
            agent.SetDestination(GameObject.FindWithTag("Player").transform.position);

        }
        else
        {
            // Inside attackRange the agent stops, so the enemy stands still while HandleAttack
            // strikes.
            agent.ResetPath();
        }
    }
   #region Attack

    void HandleAttack()
    {
        if (isAttacking || target == null) return;

        // Cooldown starts at 0, so the first attack happens as soon as the target is in range; it
        // counts down only while not attacking.
        if (Vector3.Distance(transform.position, target.transform.position) <= attackRange && currentCoolDown <= 0)
        {
            StartCoroutine(Attack());
        }
        if(currentCoolDown > 0)
        {
            currentCoolDown -= Time.deltaTime;
        }
    }
   
    IEnumerator Attack()
    {
        isAttacking = true;
        anim.SetTrigger("Attack");
        // Damage is checked half a second after the trigger, so a target that leaves the sphere in
        // that time is not hit.
        yield return new WaitForSeconds(0.5f);

        Collider[] hitobjects = Physics.OverlapSphere(attackPoint.transform.position, attackRange, targetLayer);

        foreach(var hit in hitobjects)
        {
            // Only the tracked target is damaged, even if other colliders on targetLayer overlap;
            // SendMessage tolerates a missing receiver.
            if (hit.gameObject == target)
            {
                hit.SendMessage("TakeDamage", damage, SendMessageOptions.DontRequireReceiver);
            }
        }
        currentCoolDown = coolDown;
        isAttacking = false;
    }
    #endregion
    public void TakeDamage(float damageAmount)
    {
        health -= damageAmount;
        if (health <= 0)
        {
            Die();
        }
    }
    void Die() 
    {
        // worth was fixed in Start from walker: 60, or 120 for sprinters.
        gm.AddScore(worth);
        Destroy(gameObject);
    }
    private void OnDrawGizmosSelected() //for scene view
    {
        if (attackPoint != null)
           {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(attackPoint.transform.position, attackRange);
        }

    }


}
