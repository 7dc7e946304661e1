// Plays the Unity engine's part: builds the scene, runs a frame of 0.1 s for each line of standard input
// (the keys held in it, separated by commas) and plays the attack moves, as the animator controller would.
using UnityEngine;

var cam = new GameObject().transform;
// The first argument, if given, is the camera's yaw in degrees. Without it the yaw is 0.
cam.rotation = Quaternion.Euler(0, args.Length > 0 ? float.Parse(args[0]) : 0, 0);
var player = new GameObject();
var animator = player.AddComponent<Animator>();
var movement = player.AddComponent<ThirdPersonMovement>();
movement.controller = player.AddComponent<CharacterController>();
movement.cam = cam;
var attackCollider = movement.attackCollider = new GameObject { tag = "AttackCollider" };
attackCollider.AddComponent<Collider>();
var enemy = movement.otherEnemy = new GameObject();
enemy.AddComponent<Collider>();
var enemyAnimator = enemy.AddComponent<Animator>();
enemy.AddComponent<EnemyBehaviour>();

while (Console.ReadLine() is string line)
{
    // Empty entries are dropped, so a blank line runs a frame with no key held.
    Engine.Frame(0.1f, line.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries));
    int combo = animator.GetInteger("attackComboInt");
    // This acts as the controller's transitions. A set trigger is consumed once and starts Punch1,
    // Punch2 or Kick1 for combo 1, 2 or anything else.
    if (animator.GetBool("AttackTrigger"))
    {
        animator.ResetTrigger("AttackTrigger");
        animator.Play(combo == 1 ? "Punch1" : combo == 2 ? "Punch2" : "Kick1");
    }
    Console.WriteLine($"t={Time.time:F1} position={player.transform.position} angles={player.transform.eulerAngles}"
        + $" grounded={animator.GetBool("isGrounded")} flying={animator.GetBool("isFlying")} sprinting={animator.GetBool("isSprinting")}"
        + $" combo={combo} attacking={animator.GetBool("isAttacking")} collider={attackCollider.activeSelf} enemyAlive={enemyAnimator.GetBool("isAlive")}");
}
