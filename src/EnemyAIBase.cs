/*
 * Base for animator state behaviours that drive an enemy. OnStateEnter caches the EnemyController,
 * Rigidbody and Target child that the steering helpers need. SetAngle turns a relative angle into
 * a point moveRadius ahead and passes it to GotoTarget, which eases the Rigidbody rotation toward
 * it. Random angles are applied through TimerManager after a delay. They also set
 * nextChangeAngleTime, which subclasses compare with Time.time.
 */
using UnityEngine;
using Utils;

public class EnemyAIBase : StateMachineBehaviour
{
  protected EnemyController enemyController;
  protected Rigidbody rb;
  protected Transform target;
  protected float moveRadius = 40;
  protected float nextChangeAngleTime;
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    Init(animator);
  }
  protected virtual void Init(Animator animator)
  {
    enemyController = animator.GetComponent<EnemyController>();
    rb = animator.GetComponent<Rigidbody>();
    target = animator.transform.Find("Target");
  }
  protected virtual void GotoTarget(Vector3 targetPos)
  {
    // The aim point is pushed a fixed 30 units further along the same line, which does not change
    // the horizontal turn direction.
    Vector3 offset = (targetPos - enemyController.transform.position).normalized * 30;
    targetPos = targetPos + offset;
    var direction = targetPos - enemyController.transform.position;
    direction.y = 0;
    Quaternion rotation = Quaternion.LookRotation(direction);
    rotation = Quaternion.Lerp(enemyController.transform.rotation, rotation, enemyController.TurnSpeed * Time.deltaTime);

    rb.MoveRotation(rotation);
  }

  protected virtual void SetAngle(float angle)
  {
    // For example, angle 90 with moveRadius 40 aims 40 units to the enemy's right.
    Vector3 offset = Quaternion.AngleAxis(angle, Vector3.up) * enemyController.transform.forward * moveRadius;
    var pos = enemyController.transform.position + offset;
    GotoTarget(pos);
  }

  private float GetRandomAngle(float min, float max, float minChangeTime = 0.3f, float maxChangeTime = 1f)
  {
    var angle = UnityEngine.Random.Range(min, max);
    nextChangeAngleTime = Time.time + UnityEngine.Random.Range(minChangeTime, maxChangeTime);

    return angle;
  }

  public void DelaySetRandomAngle(float delayTime, float min, float max, float minChangeTime = 0.3f, float maxChangeTime = 1f)
  {
    Singleton<TimerManager>.Instance.SetTimer(delayTime, SetRandomAngle, min, max, minChangeTime, maxChangeTime);
  }
  private void SetRandomAngle(float min, float max, float minChangeTime = 0.3f, float maxChangeTime = 1f)
  {
    enemyController.CurrentAngle = GetRandomAngle(min, max, minChangeTime, maxChangeTime);
  }
}
