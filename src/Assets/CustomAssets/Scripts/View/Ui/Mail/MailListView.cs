/*
 * Shows the player's mail in tabs (info, system, activity, battle, resource, monster) and lets the
 * player select, delete, mark read and open mails. Each tab change runs ShowMail, which filters
 * MailManager's full list by mail type into ModelView.ShowList. UpdateShowView then shows the one
 * table that fits the tab, and that table pulls its rows back through the TableViewDataSource
 * callbacks. _showType is the state every step shares: it picks row size, cell type, delete
 * behaviour and whether the read-all button can show. Edit mode keeps chosen mail ids in
 * ModelView.SelectMap, which cell events or select-all fill and DelSure consumes; DelSure deletes
 * locally first and then notifies the server.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.ModelView.Ui.Mail;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.Tip;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using CustomAssets.Scripts.Model.Mail;
using CustomAssets.Scripts.View.Components;
using CustomAssets.Scripts.View.Ui.MailBoxView;
using Assets.CustomAssets.Scripts.View.Ui.MailBoxView;

namespace Assets.CustomAssets.Scripts.View.Ui.Mail
{
    public class MailListView : Window<MailListModelView>, TableViewDataSource
    {
        /// <summary>
        /// Raised with the select-all toggle's new state after SelectMap has been rebuilt, so
        /// listeners can mirror it.
        /// </summary>
        public static Action<bool> OnEditMailList;
        /// <summary>
        /// Raised with true on entering edit mode and false on leaving it; every tab change also
        /// raises false.
        /// </summary>
        public static Action<bool> OnEditMail;

        [SerializeField] protected TableView TableView;
        [SerializeField] protected TableView TableViewMonster;
        [SerializeField] protected TableView TableViewResource;
        [SerializeField] protected Button BackButton;

        [SerializeField] protected CodToggle InfoTog;
        [SerializeField] protected CodToggle SystemTog;
        [SerializeField] protected CodToggle ActivityTog;
        [SerializeField] protected CodToggle BattleTog;
        [SerializeField] protected CodToggle ResourceTog;
        [SerializeField] protected CodToggle MonsterTog;

        [SerializeField] protected Button EditButton;
        [SerializeField] protected Button CompleteButton;
        [SerializeField] protected Button DeleteButton;
        [SerializeField] protected Toggle SelectAllTog;
        [SerializeField] protected GameObject MailBattleCell;

        [SerializeField] protected GameObject MailCollectionReportCell;
        [SerializeField] protected GameObject MailMonsterReportCell;

        [SerializeField] protected GameObject EditContent;
        [SerializeField] protected Text NoMailTip;
        [SerializeField] protected Text DeleteBtnText;
        [SerializeField] protected GameObject ReadAllTran;
        [SerializeField] protected Button ReadAllBtn;

        /// <summary>
        /// Redraws from the current ShowList without filtering again; ShowMail is the path that
        /// re-reads MailManager.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            UpdateShowView();
        }

        /// <summary>
        /// Current tab. It decides the row size and cell type in the data source callbacks, what
        /// Delete does, and whether read-all can show; Init resets it to Battle.
        /// </summary>
        private MailShowType _showType = MailShowType.Battle;

        /// <summary>
        /// Every row in a tab has the same size and idx is not used: 1600 wide, and 162 high for
        /// Battle and System, 410 for Resource, 520 for Monster.
        /// </summary>
        public Vector2 tableCellSizeForIndex(TableView table, int idx)
        {
            Vector2 size = new Vector2(1600, 162);
            if (_showType == MailShowType.Resource)
            {
                size = new Vector2(1600, 410);
            }
            else if (_showType == MailShowType.Monster)
            {
                size = new Vector2(1600, 520);
            }
            else
            {
                return size;
            }

            return size;
        }

        /// <summary>
        /// Takes a reusable cell from the table and fills it with ShowList[idx]. The cast must
        /// match the prefab UpdateShowView gave that table, so the type is chosen from _showType
        /// the same way.
        /// </summary>
        public TableViewItem tableCellAtIndex(TableView table, int idx)
        {
            TableViewItem cell = table.FreeCell(idx);
            if (_showType == MailShowType.Monster)
            {
                MonsterReportCell monsterReport = (MonsterReportCell) cell;
                if (monsterReport != null)
                {
                    monsterReport.SetData(ModelView.ShowList[idx]);
                }
            }
            else if (_showType == MailShowType.Resource)
            {
                CollectionReportCell resoueceReport = (CollectionReportCell) cell;
                if (resoueceReport != null)
                {
                    resoueceReport.SetData(ModelView.ShowList[idx]);
                }
            }
            else
            {
                MailListCell mailCell = (MailListCell) cell;
                if (mailCell != null)
                {
                    mailCell.SetData(ModelView.ShowList[idx]);
                }
            }

            return cell;
        }

        /// <summary>
        /// Assigns rather than adds the handler, so afterwards each tab toggle runs only
        /// OnToggleChange.
        /// </summary>
        void Start () {
            InfoTog.onValueChanged = OnToggleChange;
            SystemTog.onValueChanged = OnToggleChange;
            ActivityTog.onValueChanged = OnToggleChange;
            BattleTog.onValueChanged = OnToggleChange;
            ResourceTog.onValueChanged = OnToggleChange;
            MonsterTog.onValueChanged = OnToggleChange;
        }

        /// <summary>
        /// Button listeners and the static cell and MailManager events are added here and removed
        /// in OnDisable as matching pairs, so a hidden window stops reacting and a reopened one
        /// does not get a second copy of each handler.
        /// </summary>
        protected void OnEnable()
        {
            BackButton.onClick.AddListener(OnBackClick);
            EditButton.onClick.AddListener(OnEditClick);
            CompleteButton.onClick.AddListener(OnEditCompleteClick);
            DeleteButton.onClick.AddListener(OnDeleteClick);
            SelectAllTog.onValueChanged.AddListener(OnSelectAllChange);
            ReadAllBtn.onClick.AddListener(OnReadAllClick);


            MailListCell.OnEditMailCell += OnEditCell;
            MailManager.OnMailChanged += OnMailChange;
            MailManager.OnMailDelete += OnMailDelete;
        }

        protected void OnDisable()
        {
            BackButton.onClick.RemoveListener(OnBackClick);
            EditButton.onClick.RemoveListener(OnEditClick);
            CompleteButton.onClick.RemoveListener(OnEditCompleteClick);
            DeleteButton.onClick.RemoveListener(OnDeleteClick);
            SelectAllTog.onValueChanged.RemoveListener(OnSelectAllChange);
            ReadAllBtn.onClick.RemoveListener(OnReadAllClick);

            MailListCell.OnEditMailCell -= OnEditCell;
            MailManager.OnMailChanged -= OnMailChange;
            MailManager.OnMailDelete -= OnMailDelete;
        }

        /// <summary>
        /// After a single mail change only the red points, the empty tip and the read-all button
        /// are updated; the rows are not rebuilt.
        /// </summary>
        private void OnMailChange(ProtoMailInfo mail)
        {
            EDebug.Log("OnMailChange");
            UpdateTip();
        }

        /// <summary>
        /// Rebuilds the current tab from MailManager after a deletion, which drops removed rows and
        /// refreshes the tips.
        /// </summary>
        private void OnMailDelete()
        {
            EDebug.Log("OnMailDelete");
            ShowMail(_showType);
        }

        /// <summary>
        /// Keeps SelectMap holding only ids mapped to true, so its Count is the number of selected
        /// mails; unselecting an id that is not there does nothing.
        /// </summary>
        private void OnEditCell(long mailId, bool arg2)
        {
            if (!arg2)
            {
                if (ModelView.SelectMap.ContainsKey(mailId))
                {
                    ModelView.SelectMap.Remove(mailId);
                }
            }
            else
            {
                ModelView.SelectMap[mailId] = arg2;
            }
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        /// <summary>
        /// Opens on the Battle tab unless a mail was passed in. A player battle or scout mail opens
        /// its report window over the Battle tab, while a monster battle mail switches the toggles
        /// to the Monster tab; any other type just shows Battle.
        /// </summary>
        protected override void Init()
        {
            BattleTog.IsOn = true;
            _showType = MailShowType.Battle;
            if (ModelView.CurrentParamMailInfo != null)
            {
                if (ModelView.CurrentParamMailInfo.MailType == MailType.BattlePlayer)
                {
                    _showType = MailShowType.Battle;
                    CODWindowManager.Instance.Open(UiViewEnum.BattleReportView, ModelView.CurrentParamMailInfo);
                }
                else if (ModelView.CurrentParamMailInfo.MailType == MailType.Scout)
                {
                    _showType = MailShowType.Battle;
                    CODWindowManager.Instance.Open(UiViewEnum.ScoutReportView, ModelView.CurrentParamMailInfo);
                }
                else if (ModelView.CurrentParamMailInfo.MailType == MailType.BattleMonster)
                {
                    _showType = MailShowType.Monster;
                    BattleTog.IsOn = false;
                    MonsterTog.IsOn = true;
                }
                
            }
            EDebug.Log("----------------_showType=" + _showType);
            ShowMail(_showType);
        }
        /// <summary>
        /// Shows the edit panel and swaps Edit for Complete before laying out the panel, since
        /// SetEditContentView does nothing while the panel is hidden.
        /// </summary>
        private void OnEditClick()
        {
            EDebug.Log("OnEditClick");
            EditContent.SetActive(true);
            CompleteButton.gameObject.SetActive(true);
            EditButton.gameObject.SetActive(false);

            Utility.SafePostEvent(OnEditMail, true);
            SetEditContentView();
        }

        /// <summary>
        /// Also called at the start of every tab change, so switching tabs always leaves edit mode.
        /// </summary>
        private void OnEditCompleteClick()
        {
            EDebug.Log("OnEditCompleteClick");
            EditContent.SetActive(false);
            CompleteButton.gameObject.SetActive(false);
            EditButton.gameObject.SetActive(true);
            Utility.SafePostEvent(OnEditMail, false);
            SetEditContentView();
        }

        /// <summary>
        /// Resource and Monster tabs delete everything rather than a selection, so select-all is
        /// hidden there and the button reads delete-all. Delete is disabled and grayed when the tab
        /// holds no mail.
        /// </summary>
        private void SetEditContentView()
        {
            if (EditContent.activeSelf == true)
            {
                SelectAllTog.gameObject.SetActive(_showType != MailShowType.Resource && _showType != MailShowType.Monster);
                DeleteButton.enabled = ModelView.ShowList.Count > 0;
                DeleteButton.GetComponent<Image>().SetImageGray(!DeleteButton.enabled);
                DeleteBtnText.text = LangUtil.GetString((_showType == MailShowType.Resource || _showType == MailShowType.Monster) ?"IDS_Button_Mail_Delete_All" : "IDS_Name_Mail_Delete");
            }
        }

        /// <summary>
        /// Resource and Monster ask for confirmation first because they remove the whole tab. Other
        /// tabs delete straight away, but only when at least one mail is selected; an empty tab
        /// does nothing.
        /// </summary>
        private void OnDeleteClick()
        {
            EDebug.Log("OnDeleteClick");
            if (ModelView.ShowList.Count > 0)
            {
                if (_showType == MailShowType.Monster || _showType == MailShowType.Resource)
                {
                    MessageBoxManager.Show(new MessageBoxInfo()
                    {
                        Contents = LangUtil.GetString("IDS_Name_Mail_Delete_All_Confirm"),
                        ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                        ConfirnAction = DelSure
                    });
                }
                else
                {
                    if (ModelView.SelectMap.Count > 0)
                    {
                        DelSure();
                    }
                }
            }
        }

        /// <summary>
        /// Removes mails from MailManager before telling the server, and marked mails are never
        /// deleted in either branch. Example: a Resource tab with five mails, two of them marked,
        /// sends three ids and keeps the two marked ones.
        /// </summary>
        private void DelSure()
        {
            if (_showType == MailShowType.Monster || _showType == MailShowType.Resource)
            {
                NotifyDeleteMail param = new NotifyDeleteMail();
                foreach (ProtoMailInfo mail in ModelView.ShowList)
                {
                    if (mail.IsMark == false)
                    {
                        param.MailIds.Add(mail.Id);
                        NoObjSingleton<MailManager>.Instance.DeleteMail(mail, false);
                    }
                        
                }
                if (param.MailIds.Count>0)
                {
                    // Raising OnMailDelete runs this view's OnMailDelete, which rebuilds ShowList,
                    // so it is posted only after the loop has finished with that list.
                    Utility.SafePostEvent(MailManager.OnMailDelete);
                    NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyDeleteMail, param);
                }
            }
            else
            {
                // Each selected id is matched against the shown mails, and ids not in ShowList or
                // belonging to marked mails are left out of the request. SelectMap is cleared
                // afterwards either way, and OnMailDelete fires even when nothing is sent.
                NotifyDeleteMail param = new NotifyDeleteMail();
                foreach (long key in ModelView.SelectMap.Keys)
                {
                    foreach (ProtoMailInfo mail in ModelView.ShowList)
                    {
                        if (key == mail.Id && mail.IsMark == false)
                        {
                            NoObjSingleton<MailManager>.Instance.DeleteMail(mail, false);
                            param.MailIds.Add(key);
                            break;
                        }
                    }
                }
                ModelView.SelectMap.Clear();
                Utility.SafePostEvent(MailManager.OnMailDelete);
                if (param.MailIds.Count > 0)
                    NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyDeleteMail, param);
            }
        }

        /// <summary>
        /// Turning select-all on replaces SelectMap with every shown mail id, marked ones included;
        /// DelSure later skips the marked ones. Turning it off empties the map.
        /// </summary>
        private void OnSelectAllChange(bool arg0)
        {
            EDebug.Log("OnSelectAllChange");

            if (arg0 == false)
            {
                ModelView.SelectMap.Clear();
            }
            else
            {
                ModelView.SelectMap.Clear();
                foreach (var mail in ModelView.ShowList)
                {
                    ModelView.SelectMap[mail.Id] = true;
                }
            }

            Utility.SafePostEvent(OnEditMailList, arg0);
        }

        /// <summary>
        /// Every change, on or off, first closes edit mode, but only a toggle turning on clears the
        /// selection and reloads. SelectMap is cleared because its ids belong to the previous tab.
        /// The toggles are checked in a fixed order, so if several were on, the last one checked
        /// sets _showType.
        /// </summary>
        private void OnToggleChange(bool arg0)
        {
            OnEditCompleteClick();
            if (arg0 == false)
                return;
            ModelView.SelectMap.Clear();
            if (InfoTog.IsOn)
            {
                _showType = MailShowType.Info;
                ShowMail(_showType);
            }
            
            if (SystemTog.IsOn)
            {
                _showType = MailShowType.System;
                ShowMail(_showType);
            }
            if (ActivityTog.IsOn)
            {
                _showType = MailShowType.Activity;
                ShowMail(_showType);
            }
            if (BattleTog.IsOn)
            {
                _showType = MailShowType.Battle;
                ShowMail(_showType);
            }
            if (ResourceTog.IsOn)
            {
                _showType = MailShowType.Resource;
                ShowMail(_showType);
            }
            if (MonsterTog.IsOn)
            {
                _showType = MailShowType.Monster;
                ShowMail(_showType);
            }
            
            SetEditContentView();
        }

        /// <summary>
        /// Filters MailManager's full list into ShowList by type. Battle takes player battle and
        /// scout mails, and System, Monster and Resource take one type each. Info has no case and
        /// Activity adds nothing, so both of those tabs end up empty.
        /// </summary>
        private void ShowMail(MailShowType showType)
        {
            ModelView.ShowList.Clear();
            List<ProtoMailInfo> allList = NoObjSingleton<MailManager>.Instance.GetAllMailList();
            foreach (ProtoMailInfo mail in allList)
            {
                switch (showType)
                {
                    case MailShowType.Battle:
                        if (mail.MailType == MailType.BattlePlayer || mail.MailType == MailType.Scout)
                        {
                            ModelView.ShowList.Add(mail);
                        }
                        break;
                    case MailShowType.System:
                        if (mail.MailType == MailType.System)
                        {
                            ModelView.ShowList.Add(mail);
                        }
                        break;
                    
                    case MailShowType.Monster:
                        if (mail.MailType == MailType.BattleMonster)
                        {
                            ModelView.ShowList.Add(mail);
                        }
                        break;
                    case MailShowType.Resource:
                        if (mail.MailType == MailType.CollectResource)
                        {
                            ModelView.ShowList.Add(mail);
                        }
                        break;
                    case MailShowType.Activity:
                        break;
                }
            }
            

            UpdateShowView();
        }

        /// <summary>
        /// Hides all three tables and then shows only the one for the current tab, with its own
        /// cell prefab; Info and Activity show none. Opening a non-empty Resource or Monster tab
        /// marks all mails of that type read through MailManager.
        /// </summary>
        private void UpdateShowView()
        {
            TableView.gameObject.SetActive(false);
            TableViewMonster.gameObject.SetActive(false);
            TableViewResource.gameObject.SetActive(false);
            switch (_showType)
            {
                case MailShowType.Info:
                    break;
                case MailShowType.Activity:
                    break;
                case MailShowType.System:
                case MailShowType.Battle:
                    TableView.gameObject.SetActive(true);
                    TableView.UpdateTable(this, MailBattleCell, ModelView.ShowList.Count);
                    break;
                case MailShowType.Resource:
                    TableViewResource.gameObject.SetActive(true);
                    TableViewResource.UpdateTable(this, MailCollectionReportCell, ModelView.ShowList.Count);
                    if (ModelView.ShowList.Count > 0)
                    {
                        NoObjSingleton<MailManager>.Instance.ReadMailByType(MailType.CollectResource);
                    }

                    break;
                case MailShowType.Monster:
                    TableViewMonster.gameObject.SetActive(true);
                    TableViewMonster.UpdateTable(this, MailMonsterReportCell, ModelView.ShowList.Count);
                    if (ModelView.ShowList.Count > 0)
                    {
                        NoObjSingleton<MailManager>.Instance.ReadMailByType(MailType.BattleMonster);
                    }
                    break;
            }
            UpdateTip();
        }

        /// <summary>
        /// battleCount is fetched once and used for both the Battle red point and the read-all
        /// button, which shows only on the Battle tab when that tab has unread mail. Red points
        /// come from unread counts per tab, so they also cover tabs other than the one shown.
        /// </summary>
        private void UpdateTip()
        {

            bool showNoMailTip = ModelView.ShowList.Count <= 0;
            NoMailTip.gameObject.SetActive(showNoMailTip);
            int battleCount = NoObjSingleton<MailManager>.Instance.GetUnReadByTypeNum(MailShowType.Battle);
            InfoTog.SetRedPoint(NoObjSingleton<MailManager>.Instance.GetUnReadByTypeNum(MailShowType.Info) > 0);
            SystemTog.SetRedPoint(NoObjSingleton<MailManager>.Instance.GetUnReadByTypeNum(MailShowType.System) > 0);
            ActivityTog.SetRedPoint(NoObjSingleton<MailManager>.Instance.GetUnReadByTypeNum(MailShowType.Activity) > 0);
            BattleTog.SetRedPoint(battleCount > 0);
            MonsterTog.SetRedPoint(NoObjSingleton<MailManager>.Instance.GetUnReadByTypeNum(MailShowType.Monster) > 0);
            ResourceTog.SetRedPoint(NoObjSingleton<MailManager>.Instance.GetUnReadByTypeNum(MailShowType.Resource) > 0);

            ReadAllTran.SetActive(false);
            if (_showType == MailShowType.Battle)
            {
                ReadAllTran.SetActive(battleCount > 0);
            }
        }
        /// <summary>
        /// Marks each unread shown mail read and saves it locally, then sends one notification with
        /// all their ids. Nothing is sent when every mail was already read, and the view is not
        /// refreshed here.
        /// </summary>
        private void OnReadAllClick()
        {
            NotifyReadMail param = new NotifyReadMail();
            foreach (ProtoMailInfo mail in ModelView.ShowList)
            {
                if (mail.IsRead == false)
                {
                    mail.IsRead = true;
                    MailManager.SaveMail(mail);
                    param.MailIds.Add(mail.Id);
                }
            }
            if (param.MailIds.Count > 0)
            {
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyReadMail, param);
            }
        }
    }
}
