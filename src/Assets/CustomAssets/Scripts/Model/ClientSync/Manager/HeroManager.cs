/*
 * Declares an empty HeroManager class with only a default constructor, placed among the
 * client-side sync managers.
 */
using UFramework;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
	public class HeroManager
	{
		public HeroManager()
		{
		}
	}
}
