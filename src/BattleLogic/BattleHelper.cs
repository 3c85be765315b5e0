using System;
using BattleLogic.Entities;
using BattleLogic.Model;
using FixedMath;
using UFramework;
using UnityEngine;

namespace BattleLogic {
    public class BattleHelper {
        public static int FrameCount = 0;

        public static Action<ArmyEntity, ArmyEntity> OnDeadArmyEvent;

        public static void Log(object message){
            Debug.Log(message);
        }

        /// <summary>
        /// Notify the specified action. Will bypass when the action is null(no subscriber).
        /// </summary>
        /// <param name="action">Action.</param>
        public static void Notify(Action action) {
            if (action != null) {
                action();
            }
        }
        /// <summary>
        /// Notify the specified action with data. Will bypass when the action is null(no subscriber).
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="data">Data.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static void Notify<T>(Action<T> action, T data) {
            if (action != null) {
                action(data);
            }
        }
        /// <summary>
        /// Notify the specified action with data. Will bypass when the action is null(no subscriber).
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="p1">P1.</param>
        /// <param name="p2">P2.</param>
        /// <typeparam name="T1">The 1st type parameter.</typeparam>
        /// <typeparam name="T2">The 2nd type parameter.</typeparam>
        public static void Notify<T1, T2>(Action<T1, T2> action, T1 p1, T2 p2) {
            if (action != null) {
                action(p1, p2);
            }
        }
        public static void ApplyDamage(Fix32 damage, ArmyEntity from, ArmyEntity target) {
            // The cast truncates, so damage below 1 is dropped entirely.
            if ((int)damage <= 0) {
                return;
            }
            BattleManager manager = target.Context.Service.BattleManager;
            // Kills are credited only while the target is not already marked dead, so a second hit
            // in the same frame does not count it again.
            if (!target.FrameState.IsDead) {
                from.RtData.Kill += manager.TestKillNumber(target, damage);
            }
            RoundData wildData = new RoundData {Damage = damage};
            manager.SetWildRoundData(target, wildData);
            BattleHelper.Log(
                "Frame: " + FrameCount +
                " Damage: " + (long)damage + 
                "\n From: " + from.Side + " AI: " + from.RtData.TR.Target +"," + from.RtData.TR.Move + " ID: " +
                from.ArmyId + " army: " + from.Data.Id +
                " ATK: " + from.RtData.Atk + " dtype: " + from.Data.DamageType +" num: "+ from.RtData.Size+ 
                "\n To: " + target.Side + " AI: " + target.RtData.TR.Target +"," + target.RtData.TR.Move + " ID: " +
                target.ArmyId + " army: " + target.Data.Id + 
                " ATK: " + target.RtData.Atk + " armor: " + target.Data.ArmorType + " num: "+ target.RtData.Size + "\n");
            // Hit and be-hit records are what the FrameEnd triggers read, so they must be set
            // before triggers run.
            from.FrameState.HitTarget = target;
            target.FrameState.BeHitFrom.Add(from);
            // The dead flag is set here and the death event fires for every hit that leaves the
            // target marked dead, so it can fire more than once in a frame.
            target.FrameState.IsDead = manager.WillDeadThisFrame(target);

            if (target.FrameState.IsDead && OnDeadArmyEvent != null) {
                OnDeadArmyEvent(from, target);
            }
        }

        /// <summary>
        /// Calculates the damage.
        /// </summary>
        /// <returns>Damage</returns>
        /// <param name="data">Attack data.</param>
        public static Fix32 CalculateDamage(AttackData data) {
            int num = data.Size;


            // atk
            int atk = data.Atk;


            int damageType = data.DamageType;
            int armorType2 = data.Target.Data.ArmorType;

            
            float factor = GetDamageFactor(damageType, armorType2);

            return (Fix32)(atk * num * factor);
        }

        public static float GetDamageFactor(int damageType, int armorType) {
            // The two ids are joined as decimal text to form the lookup key. For example, damage
            // type 2 and armor type 3 give 23, so multi-digit ids can collide.
            int id = int.Parse("" + damageType + armorType);
            Restraint restraint = DataManager.GetRestraint().GetItemById(id);
            // A missing table entry means neutral damage, with a factor of 1.0.
            if (restraint == null) {
                return 1.0f;
            }
            // Values are stored as percentages, so 150 becomes a 1.5 factor.
            return restraint.Value / 100.0f;
        }

    }
}
