/*
 * Base class for views that recompute internal data and then notify listeners through
 * DatasChangeEvent. Enabling schedules this refresh for a late update under a key built from the
 * type's name. A language change runs it immediately, and subclasses override UpdateInternalDatas
 * to fill in their data.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using System;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.ModelView
{
  public abstract class ModelViewBase : MonoBehaviour
  {
    public Action DatasChangeEvent;

    protected virtual void SafePostDataChangeEvent()
    {
      UpdateInternalDatas();
      Utility.SafePostEvent(DatasChangeEvent);
    }

    protected virtual void OnEnable()
    {
      string key = this.GetType().Name + "::OnEnable";
      Utility.ActionOnLateUpdate(null, o => SafePostDataChangeEvent(), key);
    }

    protected virtual void OnLanguageChangeAction()
    {
      SafePostDataChangeEvent();
    }

    protected virtual void UpdateInternalDatas()
    {
    }
  }
}
