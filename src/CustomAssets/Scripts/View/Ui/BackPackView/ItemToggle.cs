/*
 * Shows one of two "new" markers on a toggle: NewMark1 while the toggle is off and NewMark2 while
 * it is on, or neither when the item is not new. Start hooks the toggle so each state change
 * reapplies the flag stored by SetNew.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.UiManager;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BackPackView
{
	public class ItemToggle : MonoBehaviour
	{
		[SerializeField] protected Toggle Tog;
		[SerializeField] protected GameObject NewMark1;
		[SerializeField] protected GameObject NewMark2;

		private bool _new;
		protected void Start()
		{
			Tog.onValueChanged.AddListener(OnTogValueChange);
		}

		void OnTogValueChange(bool arg0)
		{
			// Reapplies the stored flag so the visible marker follows the new toggle state.
			SetNew(_new);
		}

		public void SetNew(bool value)
		{
			_new = value;
			if (_new)
			{
				NewMark1.SetActive(!Tog.isOn);
				NewMark2.SetActive(Tog.isOn);
			}
			else
			{
				NewMark1.SetActive(false);
				NewMark2.SetActive(false);
			}
		}
	}
}
