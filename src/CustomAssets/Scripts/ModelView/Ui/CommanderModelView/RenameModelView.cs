/*
 * Window model view adding nothing to WindowModelViewBase.
 */
using UnityEngine;

namespace CustomAssets.Scripts.ModelView.Ui.CommanderModelView
{
    public class RenameModelView : Assets.CustomAssets.Scripts.Foundation.ModelView.WindowModelViewBase
    {
      
    }
}
