/*
 * Mails live in memory keyed by id and are mirrored to a file on the device, written as one
 * PushMailInfo message, the same type the server pushes. A push stores each mail through SaveMail,
 * which rewrites the file and raises OnMailChanged, and then posts the mail tip event.
 * LoadLocalMails rebuilds the map from the file, and deletes and read marks rewrite the whole file
 * as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using UnityEngine;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace CustomAssets.Scripts.Model.Mail
{
    /// <summary>
    /// Holds the player's mails. The server pushes new mails once; they are kept in a local file,
    /// and only the newest id goes back to the server so that it sends what came after it.
    /// </summary>
    public class MailManager : NoObjSingleton<MailManager>
    {
        /// <summary>
        /// Raised with the saved mail after each save, whether the mail is new or replaces one.
        /// </summary>
        public static Action<ProtoMailInfo> OnMailChanged;

        public static Action OnMailDelete;

        /// <summary>
        /// Keyed by mail id, so a mail pushed again replaces the stored one instead of adding a
        /// duplicate.
        /// </summary>
        private readonly Dictionary<long, ProtoMailInfo> _mails = new Dictionary<long, ProtoMailInfo>();

        private static string MailFilePath
        {
            // Lies under Unity's persistent data path, so the file outlives app restarts.
            get { return Path.Combine(Application.persistentDataPath, "mails.bytes"); }
        }

        public static void RegisterPushMailInfo()
        {
            // Each push may carry several mails; each one is saved, which rewrites the file,
            // before its tip is posted.
            NoObjSingleton<PomeloClient>.Instance.On(CmdType.PushMailInfo, data =>
            {
                foreach (var mail in PushMailInfo.Parser.ParseFrom(data).MailInfo)
                {
                    SaveMail(mail);
                    Utility.SafePostEvent(EventHelper.OpenMailTipAction, mail);
                }
            });
        }

        public void LoadLocalMails()
        {
            _mails.Clear();
            // With no file yet, the map stays empty.
            if (File.Exists(MailFilePath))
            {
                foreach (var mail in PushMailInfo.Parser.ParseFrom(File.ReadAllBytes(MailFilePath)).MailInfo)
                {
                    // Indexing rather than Add keeps the last copy if an id repeats in the file.
                    _mails[mail.Id] = mail;
                }
            }
        }

        public static void SaveMail(ProtoMailInfo mail)
        {
            // Goes through Instance, so it works from the static push handler.
            Instance._mails[mail.Id] = mail;
            Instance.WriteLocalMails();
            Utility.SafePostEvent(OnMailChanged, mail);
        }

        public static void ClearAllLocalMails()
        {
            Instance._mails.Clear();
            // File.Delete does nothing when the file is absent, and no event is raised here.
            File.Delete(MailFilePath);
        }

        public void DeleteMail(ProtoMailInfo mail, bool postEvent)
        {
            _mails.Remove(mail.Id);
            WriteLocalMails();
            if (postEvent)
            {
                Utility.SafePostEvent(OnMailDelete);
            }
        }

        public void DeleteMailById(long id)
        {
            ProtoMailInfo mail;
            // An unknown id is ignored.
            if (_mails.TryGetValue(id, out mail))
            {
                DeleteMail(mail, true);
            }
        }

        /// <summary>
        /// Tells the server the newest mail this device holds.
        /// </summary>
        public void SendBigestMailId()
        {
            // With no mails, 0 is sent; with ids 5, 12 and 9, 12 is sent.
            var notify = new NotifySynchronousMail { MailId = _mails.Count == 0 ? 0 : _mails.Keys.Max() };
            NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifySynchronousMail, notify);
        }

        /// <summary>
        /// The newest first.
        /// </summary>
        public List<ProtoMailInfo> GetAllMailList()
        {
            return _mails.Values.OrderByDescending(mail => mail.CreateTime).ToList();
        }

        public int GetUnReadNum()
        {
            return _mails.Values.Count(mail => !mail.IsRead);
        }

        public int GetUnReadByTypeNum(MailShowType showType)
        {
            return _mails.Values.Count(mail => !mail.IsRead && IsShownIn(mail.MailType, showType));
        }

        /// <summary>
        /// Marks every unread mail of the type as read, here and on the server.
        /// </summary>
        public void ReadMailByType(MailType mailType)
        {
            var notify = new NotifyReadMail();
            // Each matching mail is flagged in memory and its id collected, so one notify carries
            // all of them.
            foreach (var mail in _mails.Values.Where(mail => mail.MailType == mailType && !mail.IsRead))
            {
                mail.IsRead = true;
                notify.MailIds.Add(mail.Id);
            }
            // When nothing was unread, the file is not rewritten and the server hears nothing.
            if (notify.MailIds.Count > 0)
            {
                WriteLocalMails();
                NoObjSingleton<PomeloClient>.Instance.Notify(CmdType.NotifyReadMail, notify);
            }
        }

        private static bool IsShownIn(MailType mailType, MailShowType showType)
        {
            // Info and Activity match no mail type, so their unread count is always 0.
            switch (showType)
            {
                case MailShowType.Battle:
                    return mailType == MailType.BattlePlayer || mailType == MailType.Scout;
                case MailShowType.System:
                    return mailType == MailType.System;
                case MailShowType.Monster:
                    return mailType == MailType.BattleMonster;
                case MailShowType.Resource:
                    return mailType == MailType.CollectResource;
                default:
                    return false;
            }
        }

        private void WriteLocalMails()
        {
            var all = new PushMailInfo();
            all.MailInfo.AddRange(_mails.Values);
            // Rewrites the whole file from the map each time.
            File.WriteAllBytes(MailFilePath, all.ToByteArray());
        }
    }
}
