/*
 * Model view with a serialized Animator; enabling only runs the base class step.
 */
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
public class DoorBreakingModelView : ModelViewBase
{
  [SerializeField]
  protected Animator Animator;

  public DoorBreakingModelView()
  {
  }

  protected override void OnEnable()
  {
    base.OnEnable();
  }

  protected void OnDisable()
  {
  }

  public void OnCollisionEnter(Collision collision)
  {
  }
}
}
