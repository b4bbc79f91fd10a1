/*
 * Base conditional that caches the Character component in OnAwake for subclasses.
 */
using BehaviorDesigner.Runtime.Tasks;

public class CharacterConditionalBase : Conditional
{
  protected Character character;
  public override void OnAwake()
  {
    base.OnAwake();
    character = this.GetComponent<Character>();
  }
}
