/*
 * xUnit tests that drive ThirdPersonMovement and EnemyBehaviour through the engine stub, with a
 * fresh scene for each test. The constructor builds a camera, a player with movement, controller
 * and animator, an attack collider object and an enemy with a collider. Each test then steps whole
 * 0.1 s frames with Run while holding the given keys, and checks positions, angles and animator
 * parameters. Attack states are entered by calling Play directly, as the host does.
 */
using UnityEngine;
using Xunit;

public class Jobs
{
    readonly Transform cam, player;
    readonly Animator animator, enemyAnimator;
    readonly GameObject attack;
    readonly EnemyBehaviour enemy;

    public Jobs()
    {
        // Engine state is static, so without clearing it, objects and pending invokes from an
        // earlier test would still be updated and Time.time would carry on.
        Engine.Clear();
        cam = new GameObject().transform;
        var body = new GameObject();
        player = body.transform;
        animator = body.AddComponent<Animator>();
        var movement = body.AddComponent<ThirdPersonMovement>();
        movement.controller = body.AddComponent<CharacterController>();
        movement.cam = cam;
        movement.attackCollider = attack = new GameObject { tag = "AttackCollider" };
        attack.AddComponent<Collider>();
        var foe = new GameObject();
        foe.AddComponent<Collider>();
        enemyAnimator = foe.AddComponent<Animator>();
        enemy = foe.AddComponent<EnemyBehaviour>();
        // One frame runs every Start before a test acts.
        Run(0.1f);
    }

    void Run(float seconds, params string[] keys)
    {
        // Frames are 0.1 s each, and rounding keeps float products such as 1.2f * 10 from giving
        // one frame too many or too few, so Run(1.2f) is 12 frames.
        for (int i = 0; i < Math.Round(seconds * 10); i++) Engine.Frame(0.1f, keys);
    }

    [Fact]
    public void Walk()
    {
        cam.rotation = Quaternion.Euler(0, 90, 0);
        Run(1, "w");
        // With the camera yawed 90 degrees, w moves along +x: 6 units in ten frames.
        Assert.Equal(6, player.position.x, 0.01);
        Assert.Equal(90, player.eulerAngles.y, 0.5);
        Run(0.1f, "w", "left shift");
        // x is sampled after one sprint frame, so the 36 units below cover exactly the next ten
        // sprint frames.
        float x = player.position.x;
        Run(1, "w", "left shift");
        Assert.Equal(36, player.position.x - x, 0.01);
    }

    [Fact]
    public void Jump()
    {
        Run(0.1f, "space");
        Assert.True(player.position.y > 0);
        Run(0.5f, "space");
        Assert.InRange(player.position.y, 0.1, 1.5);
        Run(1);
        Assert.Equal(0, player.position.y);
        Assert.True(animator.GetBool("isGrounded"));
    }

    [Fact]
    public void Fly()
    {
        Run(0.1f, "f");
        Assert.True(animator.GetBool("isFlying"));
        Run(2, "space");
        float y = player.position.y;
        Assert.True(y > 1);
        Run(1);
        Assert.Equal(y, player.position.y);
        Run(1, "w", "left ctrl");
        Assert.True(player.position.y < y);
        Assert.Equal(45, player.eulerAngles.x, 0.5);
        Run(0.1f, "f");
        Assert.False(animator.GetBool("isFlying"));
        Run(2);
        Assert.Equal(0, player.position.y);
    }

    [Fact]
    public void Attack()
    {
        Run(0.1f, "mouse 0");
        Assert.True(animator.GetBool("AttackTrigger"));
        Assert.Equal(1, animator.GetInteger("attackComboInt"));
        // Nothing plays states on its own, so the test enters Punch1 itself, as the host does on
        // AttackTrigger.
        animator.Play("Punch1");
        Run(0.1f);
        Assert.True(attack.activeSelf);
        Run(2);
        Assert.False(attack.activeSelf);
        Assert.Equal(0, animator.GetInteger("attackComboInt"));
        Assert.True(animator.GetBool("isAttacking"));
        Run(6);
        Assert.False(animator.GetBool("isAttacking"));
        // Each click followed by an idle frame is expected to step the combo through 1, 2 and 3,
        // then back to 0.
        foreach (int combo in new[] { 1, 2, 3, 0 })
        {
            Run(0.1f, "mouse 0");
            Run(0.1f);
            Assert.Equal(combo, animator.GetInteger("attackComboInt"));
        }
    }

    [Fact]
    public void Enemy()
    {
        var other = new GameObject();
        other.AddComponent<Collider>();
        // Reactivating this collider sends OnTriggerEnter to the enemy, and the check below
        // expects no damage from a collider that is not the attack collider.
        other.SetActive(false);
        other.SetActive(true);
        Assert.False(enemyAnimator.GetBool("TakeDamage"));
        for (int punch = 0; punch < 5; punch++)
        {
            Assert.True(enemyAnimator.GetBool("isAlive"));
            animator.Play("Punch1");
            Run(1.2f);
        }
        Assert.True(enemyAnimator.GetBool("TakeDamage"));
        Assert.False(enemyAnimator.GetBool("isAlive"));
        // With the trigger cleared, a further punch on the dead enemy is expected to raise no
        // damage, while a direct TakeDamage call still sets it.
        enemyAnimator.ResetTrigger("TakeDamage");
        animator.Play("Punch1");
        Run(1.2f);
        Assert.False(enemyAnimator.GetBool("TakeDamage"));
        enemy.TakeDamage();
        Assert.True(enemyAnimator.GetBool("TakeDamage"));
    }
}
