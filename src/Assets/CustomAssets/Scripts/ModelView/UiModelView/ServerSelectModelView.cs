/*
 * Keeps the login server address and port, saved in PlayerPrefs, together with a serialized list
 * of named servers. Awake loads the saved url and port and falls back to the first list entry, so
 * the list needs at least one entry. Setting either property saves it and posts a change event,
 * but only when the value differs.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.ModelView.UiModelView
{
    public class ServerSelectModelView : WindowModelViewBase
    {
        [SerializeField]
        protected List<UrlNameInfo> UrlNameInfoListField;

        public string Url
        {
            get { return _url; }
            set
            { 
                if(_url==value)
                {
                    return;
                }
                PlayerPrefs.SetString(LoginUrlKey, _url = value);
                SafePostDataChangeEvent();
            }
        }

        public int Port
        {
            get { return _port; }
            set
            {
                if (_port == value)
                {
                    return;
                }
                PlayerPrefs.SetInt(LoginPortKey, _port = value);
                SafePostDataChangeEvent();
            }
        }

        public int Id
        {
            get
            {
                // A stored 0 means no id exists yet, since GetInt returns 0 for a missing key. A
                // random id from 1 to 999999999 is then saved, so later reads return the same
                // value.
                int id = PlayerPrefs.GetInt("RandomUserId");
                if (id == 0)
                {
                    id = UnityEngine.Random.Range(1,1000000000);
                    PlayerPrefs.SetInt("RandomUserId", id);
                }
                Debug.Log("你的Id:"+id);
                return id;
            }
        }

        public List<UrlNameInfo> UrlNameInfoList
        {
            get { return UrlNameInfoListField; }
        }

        [Serializable]
        public class UrlNameInfo
        {
            public string Url;
            public int Port;
            public string Name;
        }

        /// <summary>
        /// The fallback values are read from the list even when saved values exist, so an empty
        /// list fails here.
        /// </summary>
        protected void Awake()
        {
            _url = PlayerPrefs.GetString(LoginUrlKey, UrlNameInfoList[0].Url);
            _port = PlayerPrefs.GetInt(LoginPortKey, UrlNameInfoList[0].Port);
        }

        private string _url;

        private int _port;

        private const string LoginUrlKey = "LoginUrlKey";
        
        private const string LoginPortKey = "LoginPortKey";
    }
}
