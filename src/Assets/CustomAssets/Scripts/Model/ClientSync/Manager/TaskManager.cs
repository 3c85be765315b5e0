/*
 * Counts task and activity rewards the player can still collect, for display as hints. Each task's
 * type comes from the task list config, and tasks without a config row are skipped. Finished but
 * unrewarded tasks are counted by type: a main line task adds at most one in total, while side and
 * daily tasks add one each. Daily and weekly activity boxes add one for every level the player has
 * reached but not yet collected. The overall and daily counts include both box counts, but the
 * main line count does not.
 */
using System;
using System.Collections.Generic;
using UFramework;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Manager
{
	public class TaskManager
	{
	
		public static Action OnTaskChanged;

		public TaskManager()
		{
		}

		/// <summary>
		/// 获取未领取的任务数量
		/// </summary>
		/// <param name="playerData">Player data.</param>
		public static int GetUnreceivedTaskNum(PlayerData playerData)
		{
			// Main line (type 1) rewards add at most one to the count, however many are ready.
			bool isMainTaskCanReceive =true;
			int num = 0;

			if(playerData.TaskInfoData != null)
			{
				//遍历任务信息
				foreach(TaskInfo info in playerData.TaskInfoData)
				{
					//任务已完成并且没有领取
					if(info.IsFinished && !info.IsReward)
					{
						//根据任务Id获取任务类型
						TaskList taskType = GdsManager.Instance.GetGds<GdsTaskList>().GetItemById(info.TaskConfigId);
						if(taskType == null)
						{
						    continue;
						}
                        //支线任务和每日任务
						switch(taskType.TaskType)
						{
							//主线任务只有在第一次进入的时候有提示
							case 1:
                                    if (isMainTaskCanReceive)
                                    {
                                        num++;
                                        isMainTaskCanReceive = false;
                                    }
								break;
							//支线任务永久性有提示
							case 2:
								num++;
								break;
							//每日任务永久性有提示直到领取了每日礼包
							case 3:
								num++;
								break;
							default:
								break;
						}
					}
				}
				//判断领取的运营奖励
				num += GetUnreceivedDailyBox(playerData);
				num += GetUnreceivedWeeklyBox(playerData);

				return num;
			}

			// With no task data the result is 0, and the boxes are not counted.
			return num;
		}

		/// <summary>
		/// 获取未领取的每日任务数量
		/// </summary>
		/// <returns>The unreceived daily task number.</returns>
		/// <param name="playerData">Player data.</param>
		public static int GetUnreceivedDailyTaskNum(PlayerData playerData)
		{
			int num = 0;

			if(playerData.TaskInfoData != null)
			{
				//遍历任务信息
				foreach(TaskInfo info in playerData.TaskInfoData)
				{
					//根据任务Id获取任务类型
					TaskList taskType = GdsManager.Instance.GetGds<GdsTaskList>().GetItemById(info.TaskConfigId);
					if(taskType == null)
					{
					    continue;
					}
                    //查询每日任务未领取提示次数
                    if (taskType.TaskType == 3)
                    {
                        //任务已完成并且没有领取
                        if (info.IsFinished && !info.IsReward)
                        {
                            num++;
                        }
                    }
				}
				num += GetUnreceivedDailyBox(playerData);
				num += GetUnreceivedWeeklyBox(playerData);

				return num;
			}

			return num;
		}


        /// <summary>
        /// 获取可领取的主线任务的数量
        /// </summary>
        /// <param name="playerData"></param>
        /// <returns></returns>
        public static int GetUnreceivedRecommendTaskNum(PlayerData playerData)
        {
            int num = 0;

            if(playerData.TaskInfoData != null)
			{
				//遍历任务信息
				foreach(TaskInfo info in playerData.TaskInfoData)
				{
					//根据任务Id获取任务类型
					TaskList taskType = GdsManager.Instance.GetGds<GdsTaskList>().GetItemById(info.TaskConfigId);
					if(taskType == null)
					{
					    continue;
					}

                    // Only type 1 tasks count, one for each ready reward, and boxes are not
                    // included.
                    if (taskType.TaskType == 1)
                    {
                        //任务已完成并且没有领取
                        if (info.IsFinished && !info.IsReward)
                        {
                            num++;
                        }
                    }                   
				}                

				return num;			
			}

			return num;
        }

		public static int GetUnreceivedDailyBox(PlayerData playerData)
	    {
            // The path through TaskActivityInfo must not be null; only the final id list is
            // checked.
            RepeatedField<int > receiveIds = playerData.TaskActivityInfo.PlayerTaskActivityInfo.ReceivedDailyActivityRecordIds;
            if(receiveIds!= null)
            {

                    var activitrys = GdsManager.Instance.GetGds<GdsDailyActivity>().GetAllItem();

                    List<DailyActivity> listNeedAchieve = new List<DailyActivity>();
                    List<DailyActivity> listCanAchieve = new List<DailyActivity>();

                    foreach(KeyValuePair<int,DailyActivity> kv in activitrys)
                    {
                        // A box counts once its activity need is at or below the player's current
                        // daily activity.
                        if(kv.Value.ActivityNeed <= playerData.TaskActivityInfo.PlayerTaskActivityInfo.DailyActivity)
                        {
                            listNeedAchieve.Add(kv.Value);
                        }
                    }

                   for (int i= 0; i < listNeedAchieve.Count; i++)
                    {
                        // Reached boxes whose id is in the received list are left out. For
                        // example, needs 20, 40 and 60 with activity 45 and 20 received leave one
                        // box.
                        if(receiveIds.Contains(listNeedAchieve[i].Id)==false)
                        {
                            listCanAchieve.Add(listNeedAchieve[i]);
                        }
                    }

                    return listCanAchieve.Count;
            }

            return 0;
        }


        public static int GetUnreceivedWeeklyBox(PlayerData playerData)
        {
            RepeatedField<int> receiveIds = playerData.TaskActivityInfo.PlayerTaskActivityInfo.ReceivedWeeklyActivityRecordIds;
            if (receiveIds != null)
            {

                var weekly = GdsManager.Instance.GetGds<GdsWeeklyActivity>().GetAllItem();
                List<WeeklyActivity> listNeedAchieve = new List<WeeklyActivity>();

                List<WeeklyActivity> listCanAchieve = new List<WeeklyActivity>();

                foreach (KeyValuePair<int, WeeklyActivity> kv in weekly)
                {
                    // Same rule as the daily boxes, using the weekly activity value and received
                    // ids.
                    if (kv.Value.ActivityNeed <= playerData.TaskActivityInfo.PlayerTaskActivityInfo.WeeklyActivity)
                    {
                        listNeedAchieve.Add(kv.Value);
                    }
                }

                for (int i = 0; i < listNeedAchieve.Count; i++)
                {
                    if (receiveIds.Contains(listNeedAchieve[i].Id) == false)
                    {
                        listCanAchieve.Add(listNeedAchieve[i]);
                    }
                }

                return listCanAchieve.Count;
            }

            return 0;
        }


    }
}
