/*
 * When shown, instantiates a RectTransform prefab loaded from ResPath and attaches it as the last
 * child of RootRectTransform. When hidden, destroys that instance before calling the base hide.
 * Only one instance is tracked, so each hide must follow a show.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
public abstract class ResourcesShowableViewBase<T> : ShowableViewSingletonBase<T> where T : ModelViewBase
{
  [SerializeField]
  protected string ResPath = null;

  [SerializeField]
  protected RectTransform RootRectTransform = null;

  private RectTransform _childRectTransform = null;

  protected override void ShowView()
  {
    _childRectTransform = Utility.AddChildAsLastSibling(UnityEngine.Object.Instantiate(Res.Assets.Load<RectTransform>(ResPath)), RootRectTransform);
    base.ShowView();
  }

  protected override void HideView()
  {
    UnityEngine.Object.Destroy(_childRectTransform.gameObject);
    _childRectTransform = null;
    base.HideView();
  }
}
}
