using UnityEngine;

/*
    Class for movement and character
*/

public class ThirdPersonMovement : MonoBehaviour
{

    /*
        Variables
    */
    public float speed = 6f;
    public float turnSmoothTime = 0.1f;

    public float turnSmoothTimeX = 0.1f;
    float turnSmoothVelocity;
    float turnSmoothVelocityX;

    public float acendDecend = 1f;

    //Character controller class for moving
    public CharacterController controller;
    //Camera transform
    public Transform cam;
    //Gravity
    private float jumpHeight = 1f;
    private float gravityValue = -9.81f;

    //Bools for checking if player is grounded and if player is flying
    private bool isGrounded;
    private bool isFlying;
    private bool isMoving;

    //Check to calculate as to where players velocity should go
    private Vector3 playerVelocity;
    //Sets the x and y angle
    private float xAngle;
    private float yAngle;
    private Animator animator;
    public GameObject otherEnemy;

    [SerializeField] public GameObject attackCollider;

    //Bool for attacking
    private bool isAttacking;
    //Bool to check if attacked
    private bool attacked;
    //Integer for attack combos
    private int attackComboInt;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {

        //Inputs
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");

        //Vector that gets the direction
        Vector3 direction = new Vector3(horizontal, 0f, vertical).normalized;

        //Character controller to check if is grounded
        isGrounded = controller.isGrounded;
        // Resets only while falling, so an upward jump velocity is not cleared on the frame it
        // starts.
        if (isGrounded && playerVelocity.y < 0)
        {
            //Sets bools when grounded
            animator.SetBool("isFlying", false);
            animator.SetBool("isJumping", false);
            animator.SetBool("isGrounded", true);
            playerVelocity.y = 0f;
            isFlying = false;
        }

        // Raw axes are -1, 0 or 1 and direction is normalized, so its magnitude is 0 or 1.
        if (direction.magnitude >= 0.1f)
        {

            //Setting bool for animations
            animator.SetBool("isMoving", true);
            isMoving = true;

            //Calculates the angle that the player should turn towards
            float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + cam.eulerAngles.y;
            float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
            yAngle = angle;

            //Sets the angles
            transform.rotation = Quaternion.Euler(xAngle, angle, 0f);


            // Movement follows the target angle at once, while the body turns toward it smoothly.
            Vector3 moveDirection = Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward;
            //Character controller move function
            controller.Move(moveDirection.normalized * speed * Time.deltaTime);
        }
        else if (direction.magnitude <= 0)
        {
            isMoving = false;
            animator.SetBool("isMoving", false);
        }

        /* --------------Controls------------------------ */
        //Sprinting
        if (Input.GetKey("left shift"))
        {
            animator.SetBool("isSprinting", true);
            // Speed is overwritten every frame and used by the next frame's move, so the inspector
            // value only applies on the first frame.
            speed = 36f;
        }
        else
        {
            animator.SetBool("isSprinting", false);
            speed = 6f;
        }

        //Jumping
        if (Input.GetButton("Jump") && isGrounded)
        {

            //Sets the players y velocity
            playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);
            animator.SetBool("isJumping", true);
            animator.SetBool("isGrounded", false);

            Debug.Log("Jump");
        }

        //Flying
        if (Input.GetKeyDown("f") && isFlying == false)
        {
            animator.SetBool("isFlying", true);
            isFlying = true;
            animator.SetBool("isGrounded", false);
            // Clears vertical velocity so a fall does not carry into flight.
            playerVelocity.y = 0f;
        }
        else if (Input.GetKeyDown("f") && isFlying == true)
        {
            animator.SetBool("isFlying", false);
            isFlying = false;
        }

        //Moving up if is flying
        if (Input.GetButton("Jump") && isFlying == true)
        {
            // Adds to velocity each frame while held, so the climb accelerates until the button is
            // released.
            playerVelocity.y += acendDecend * Time.deltaTime;
            xAngle = Mathf.SmoothDampAngle(transform.eulerAngles.x, -45f, ref turnSmoothVelocityX, turnSmoothTimeX);
        }

        //If stopped moving up, stop moving
        if (Input.GetButtonUp("Jump") && isFlying == true)
        {
            playerVelocity.y = 0f;
        }

        //Moving down if is flying
        if (Input.GetKey(KeyCode.LeftControl) && isFlying == true && isMoving == false)
        {

            playerVelocity.y -= acendDecend * Time.deltaTime;
        }

        //Moving down if is flying
        if (Input.GetKey(KeyCode.LeftControl) && isFlying == true && isMoving == true)
        {

            playerVelocity.y -= acendDecend * Time.deltaTime;
            xAngle = Mathf.SmoothDampAngle(transform.eulerAngles.x, 45f, ref turnSmoothVelocityX, turnSmoothTimeX);
        }

        //If stop moving down, stop moving
        if (Input.GetKeyUp(KeyCode.LeftControl) && isFlying == true)
        {
            playerVelocity.y = 0f;
        }

        //If is flying, but not moving up or down, level out
        if (!Input.GetButton("Jump") && !Input.GetKey(KeyCode.LeftControl) && isFlying == true)
        {
            xAngle = Mathf.SmoothDampAngle(transform.eulerAngles.x, 0f, ref turnSmoothVelocityX, turnSmoothTimeX);
            transform.rotation = Quaternion.Euler(xAngle, yAngle, 0f);
        }

        if ((!Input.GetButton("Jump") || !Input.GetKey(KeyCode.LeftControl)) && isFlying == false)
        {
            xAngle = Mathf.SmoothDampAngle(transform.eulerAngles.x, 0f, ref turnSmoothVelocityX, turnSmoothTimeX);
            transform.rotation = Quaternion.Euler(xAngle, yAngle, 0f);
        }





        // Changes the height position of the player if is not flying
        if (isFlying == false)
        {
            // Gravity applies only when not flying; in flight only the climb and descend keys
            // change vertical velocity.
            playerVelocity.y += gravityValue * Time.deltaTime;
        }


        //Move the player with the y velocity
        controller.Move(playerVelocity * Time.deltaTime);

        //Attacking
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            attackComboInt++;

            animator.SetBool("isAttacking", true);
            animator.SetBool("attacked", true);
            animator.SetTrigger("AttackTrigger");

            // Invoke looks methods up by name, so renaming setAttackBool or setComboInt breaks
            // these calls without a compile error.
            Invoke("setAttackBool", 8f);

            // The first two presses each schedule a reset to 0 after 2 seconds; the third
            // schedules none, and a fourth sets the counter back to 0.
            if (attackComboInt < 3)
            {
                Invoke("setComboInt", 2f);
            }
            else if (attackComboInt > 3)
            {
                attackComboInt = 0;
            }



        }

        // The attack collider is active only while one of these states is playing on layer 0.
        if (isPlaying(animator, "Punch1") || isPlaying(animator, "Punch2") || isPlaying(animator, "Kick1"))
        {
            attackCollider.SetActive(true);
        }
        else
        {
            attackCollider.SetActive(false);
        }

        Debug.Log(otherEnemy);


        animator.SetInteger("attackComboInt", attackComboInt);

    }

    //Set attacking bool to false
    private void setAttackBool()
    {
        animator.SetBool("isAttacking", false);
    }
    //Set attack Int to 0
    private void setComboInt()
    {
        attackComboInt = 0;
    }

    bool isPlaying(Animator anim, string stateName)
    {
        // A normalized time below 1 means the first playthrough; later loops of a looping state
        // count as not playing.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName(stateName) &&
                anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            return true;
        else
            return false;
    }

}
