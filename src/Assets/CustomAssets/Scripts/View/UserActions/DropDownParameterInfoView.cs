/*
 * Lets the "Apply" context menu push the serialized Options and ParameterInfo into the model view.
 * Refresh then rebuilds the Dropdown from the model view's options and index, and hands the
 * parameter to a nested ParameterInfoModelView.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync.Utils;
using Assets.CustomAssets.Scripts.ModelView.UserActions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.UserActions
{
	public class DropDownParameterInfoView : ViewBase<DropDownParameterInfoModelView>
	{
		#region Field and Property
		public List<string> Options;

		public ParameterInfo ParameterInfo;

		[SerializeField] protected Dropdown Dropdown;

		[SerializeField] protected ParameterInfoModelView ParameterInfoModelView;
		#endregion

		[ContextMenu("Apply")]
		public void Apply()
		{
			ModelView.SetData(Options, ParameterInfo);
		}

		protected override void Refresh(object dataChangedInfos = null)
		{
			// Until options are set, the dropdown and nested view are left untouched.
			if(ModelView.Options == null)
				return;

			Dropdown.options = ModelView.Options.Select(option => new Dropdown.OptionData() { text = option }).ToList();
			Dropdown.value = ModelView.Index;
			// The value is read before SetData and written back after it, so the nested view ends
			// with the value read here.
			var valueCache = ModelView.Value;
			ParameterInfoModelView.SetData(ModelView.ParameterInfo);
			ParameterInfoModelView.Value = valueCache;
		}
	}
}
