/*
 * Lowers the enemy's health by 10 for each trigger contact with an "AttackCollider"-tagged object
 * while it is alive, and copies its alive state to the Animator every frame.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{

    /*
            Enemy variables
        */
    private int health = 50;
    private Animator animator;
    private bool isAlive;
    public Collider attackCollider;

    void Start()
    {
        isAlive = true;
        animator = GetComponent<Animator>();
    }

    void Update()
    {

        if (isAlive == true)
        {
            animator.SetBool("isAlive", true);
        }
        else
        {
            animator.SetBool("isAlive", false);
        }

        // From 50 health, five hits reach 0; the Animator sees death one frame later, since its
        // flag is set before this check.
        if (health <= 0)
        {
            isAlive = false;
        }




    }

    public void OnTriggerEnter(Collider other)
    {

        if (isAlive == true)
        {
            if (other.gameObject.tag == "AttackCollider")
            {
                animator.SetTrigger("TakeDamage");
                health = health - 10;

                Debug.Log("Triggered");
            }
        }

    }

    public void TakeDamage()
    {
        animator.SetTrigger("TakeDamage");
    }


}
