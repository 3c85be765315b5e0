using UnityEngine;
using Assets.CustomAssets.Scripts.Foundation.ModelView;

public class SettingOptionModelView : WindowModelViewBase
{
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
