// Part of the game server stand-in: its answers for mail, tasks and commissions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;

namespace GameServer
{
    /// <summary>
    /// The player's mails live in the server's player; the commissions (from the commission
    /// table's rows) and the tasks live here, and hold until the server stops. The login pushes
    /// the commissions, the tasks and the task activity.
    /// </summary>
    public class MailRequests
    {
        private readonly Server _server;
        private readonly List<CommissionInfo> _commissions = new List<CommissionInfo>();
        private readonly PushCommissionRelatedInfo _commissionRelated = new PushCommissionRelatedInfo { CommissionQueueMaxCount = 1 };
        private long _nextCommissionId = 1;
        private readonly List<int> _rewardedItems = new List<int>();
        private readonly List<long> _returnedHeroes = new List<long>();

        // The player's tasks, in no particular order, and the activity that they have earned.
        private readonly PushTaskInfo _tasks = new PushTaskInfo
        {
            TaskInfos =
            {
                new TaskInfo { EntityId = 4, TaskConfigId = 4, CurrentProgress = 20 },
                new TaskInfo { EntityId = 5, TaskConfigId = 5, CurrentProgress = 3, IsFinished = true },
                new TaskInfo { EntityId = 2, TaskConfigId = 2 },
                new TaskInfo { EntityId = 3, TaskConfigId = 3, CurrentProgress = 1, IsFinished = true },
                new TaskInfo { EntityId = 1, TaskConfigId = 1, CurrentProgress = 1 }
            }
        };
        private readonly PushPlayerTaskActivityInfo _activity = new PushPlayerTaskActivityInfo
        {
            PlayerTaskActivityInfo = new PlayerTaskActivityInfo { DailyActivity = 30, WeeklyActivity = 120, ReceivedDailyActivityRecordIds = { 1 } }
        };

        public MailRequests(Server server)
        {
            _server = server;
            _commissions.Add(NewCommission());
            _server.Follow((stream, request) => KeepMails(request));
            _server.Follow(Push);
            _server.Answer(CmdType.ReqRefreshCommission, request => new ResRefreshCommission { CommissionInfo = Refresh(ReqRefreshCommission.Parser.ParseFrom(request.CmdData).EntityId) });
            _server.Answer(CmdType.ReqStartCommission, request => new ResStartCommission { CommissionInfo = Start(ReqStartCommission.Parser.ParseFrom(request.CmdData)) });
            _server.Answer(CmdType.ReqSpeedCommission, request => new ResSpeedCommission { CommissionInfo = SpeedUp(ReqSpeedCommission.Parser.ParseFrom(request.CmdData)) });
            _server.Answer(CmdType.ReqReceiveCommissionReward, request => Reward(ReqReceiveCommissionReward.Parser.ParseFrom(request.CmdData).EntityId));
        }

        // The login gets the commissions, the tasks and their activity; a start or refresh the commission count, a start
        // the heroes sent out, a refresh the heroes back, a reward the player's stacks of the rewarded items and the heroes back.
        private void Push(NetworkStream stream, CmdWrapper request)
        {
            switch (request.CmdType)
            {
                case CmdType.ReqLogin:
                    _commissionRelated.NextRefreshTime = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds();
                    Server.Send(stream, CmdType.PushCommissionRelatedInfo, _commissionRelated);
                    Server.Send(stream, CmdType.PushCommissionInfo, new PushCommissionInfo { CommissionInfos = { _commissions } });
                    // The activity first: the task count that a task push raises reads it.
                    Server.Send(stream, CmdType.PushPlayerTaskActivityInfo, _activity);
                    Server.Send(stream, CmdType.PushTaskInfo, _tasks);
                    break;
                case CmdType.ReqStartCommission:
                    Server.Send(stream, CmdType.PushCommissionRelatedInfo, _commissionRelated);
                    Server.Send(stream, CmdType.PushHerosMsg, new PushHerosMsg { Heros = { _server.Player.Heros.Where(hero => ReqStartCommission.Parser.ParseFrom(request.CmdData).HeroEntityId.Contains(hero.KeyId)) } });
                    break;
                case CmdType.ReqRefreshCommission:
                    Server.Send(stream, CmdType.PushCommissionRelatedInfo, _commissionRelated);
                    Server.Send(stream, CmdType.PushHerosMsg, new PushHerosMsg { Heros = { _server.Player.Heros.Where(hero => _returnedHeroes.Contains(hero.KeyId)) } });
                    break;
                case CmdType.ReqReceiveCommissionReward:
                    var items = new PushUserItems();
                    items.Items.AddRange(_server.Player.Items.Where(item => _rewardedItems.Contains(item.ItemId)));
                    Server.Send(stream, CmdType.PushUserItems, items);
                    Server.Send(stream, CmdType.PushHerosMsg, new PushHerosMsg { Heros = { _server.Player.Heros.Where(hero => _returnedHeroes.Contains(hero.KeyId)) } });
                    break;
            }
        }

        // The player's mails keep what the client reads, marks (each mark notify flips the mark) and deletes.
        private void KeepMails(CmdWrapper request)
        {
            var mails = _server.Player.MailInfo;
            switch (request.CmdType)
            {
                case CmdType.NotifyReadMail:
                    var read = NotifyReadMail.Parser.ParseFrom(request.CmdData).MailIds;
                    foreach (var mail in mails.Where(m => read.Contains(m.Id)))
                    {
                        mail.IsRead = true;
                    }
                    break;
                case CmdType.NotifyMarkMail:
                    var marked = NotifyMarkMail.Parser.ParseFrom(request.CmdData).MailIds;
                    foreach (var mail in mails.Where(m => marked.Contains(m.Id)))
                    {
                        mail.IsMark = !mail.IsMark;
                    }
                    break;
                case CmdType.NotifyDeleteMail:
                    var deleted = NotifyDeleteMail.Parser.ParseFrom(request.CmdData).MailIds;
                    foreach (var mail in mails.Where(m => deleted.Contains(m.Id)).ToList())
                    {
                        mails.Remove(mail);
                    }
                    break;
            }
        }

        private CommissionInfo NewCommission()
        {
            return new CommissionInfo
            {
                EntityId = _nextCommissionId++,
                CommissionConfigId = Server.Table<UFramework.Commission_ARRAY>("Commission").Items[0].Id,
                CommissionHeroConfigId = Server.Table<UFramework.CommissionHero_ARRAY>("CommissionHero").Items[0].Id,
                CommissionTimeConfigId = Server.Table<UFramework.CommissionTime_ARRAY>("CommissionTime").Items[0].Id,
                CommissionRewardConfigId = Server.Table<UFramework.CommissionReward_ARRAY>("CommissionReward").Items[0].Id,
                CommissionExtraRewardConfigId = Server.Table<UFramework.CommissionExtraReward_ARRAY>("CommissionExtraReward").Items[0].Id
            };
        }

        // A refreshed commission is a new one in the old one's place; the old one's heroes come back.
        private CommissionInfo Refresh(long entityId)
        {
            var fresh = NewCommission();
            var index = _commissions.FindIndex(c => c.EntityId == entityId);
            _returnedHeroes.Clear();
            if (index >= 0)
            {
                ReturnHeroes(_commissions[index]);
                _commissions[index] = fresh;
            }
            _commissionRelated.RefreshCount++;
            return fresh;
        }

        // The heroes go out, on the commission, for the time in the commission's time row.
        private CommissionInfo Start(ReqStartCommission request)
        {
            var commission = _commissions.First(c => c.EntityId == request.EntityId);
            var time = Server.Table<UFramework.CommissionTime_ARRAY>("CommissionTime").Items.First(t => t.Id == commission.CommissionTimeConfigId).Time;
            commission.HeroEntityId.Clear();
            commission.HeroEntityId.AddRange(request.HeroEntityId);
            commission.FinishTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + time * 1000L;
            foreach (var hero in _server.Player.Heros.Where(h => request.HeroEntityId.Contains(h.KeyId)))
            {
                hero.HeroState = HeroState.Commission;
            }
            _commissionRelated.CommissionCount++;
            return commission;
        }

        // For currency it ends now; with items it ends earlier by the items' seconds in the item table.
        private CommissionInfo SpeedUp(ReqSpeedCommission request)
        {
            var commission = _commissions.First(c => c.EntityId == request.EntityId);
            if (request.IsUseCurrency == 1)
            {
                commission.FinishTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            }
            else
            {
                commission.FinishTime -= _server.SpeedUpTime(request.ItemEntityId, request.Num);
            }
            return commission;
        }

        // The reward is the commission's reward and extra reward drops, added to the player's stacks of those items; the
        // heroes come back.
        private ResReceiveCommissionReward Reward(long entityId)
        {
            var commission = _commissions.First(c => c.EntityId == entityId);
            _commissions.Remove(commission);
            var reply = new ResReceiveCommissionReward();
            reply.Rewards.AddRange(Drops(Server.Table<UFramework.CommissionReward_ARRAY>("CommissionReward").Items.First(r => r.Id == commission.CommissionRewardConfigId).DropShowId)
                .Concat(Drops(Server.Table<UFramework.CommissionExtraReward_ARRAY>("CommissionExtraReward").Items.First(r => r.Id == commission.CommissionExtraRewardConfigId).DropShowId)));
            _returnedHeroes.Clear();
            ReturnHeroes(commission);
            _rewardedItems.Clear();
            foreach (var reward in reply.Rewards)
            {
                _server.Player.Items.First(item => item.ItemId == reward.Id).Count += reward.Value;
                _rewardedItems.Add(reward.Id);
            }
            return reply;
        }

        private void ReturnHeroes(CommissionInfo commission)
        {
            foreach (var hero in _server.Player.Heros.Where(h => commission.HeroEntityId.Contains(h.KeyId)))
            {
                hero.HeroState = HeroState.Idle;
                _returnedHeroes.Add(hero.KeyId);
            }
        }

        private static IEnumerable<RewardInfo> Drops(int dropShowId)
        {
            var drop = Server.Table<UFramework.DropShow_ARRAY>("DropShow").Items.First(d => d.Id == dropShowId);
            return drop.ItemId.Select((id, i) => new RewardInfo { RewardType = RewardType.Item, Id = id, Value = drop.Count[i] });
        }
    }
}
