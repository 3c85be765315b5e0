/*
 * Static helpers used across the game's UI and model code. Most methods turn a resource, hero,
 * army or rarity code into an asset name or a localization key through a switch, then resolve that
 * name with FileUtil.GetFileFullPath and load it with ResAssets.Load. Others draw a clickable
 * underline under a Text, format counts and durations, compute hero stats from GDS tables and
 * ProtoHero data, measure map distance and march time, and handle child objects, layers and color
 * conversion. All members are static. The only shared state is the static numeric fields, and none
 * of the methods write to them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Res;
using UFramework;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.World;
using System.Text;
using Assets.CustomAssets.Scripts.Model.NetManager;
using ResAssets = Assets.CustomAssets.Scripts.Foundation.Res.Assets;


namespace Assets.CustomAssets.Scripts.Model
{
    public class CODUtil
    {
        public static int AttackRate = 10;
        public static int DeffenseRate = 5;
        public static int HealthRate = 50;
        public static int ShieldRate = 25;

        /// <summary>
        /// Only Can, Steel and Oil map to a world point type. Every other resource type falls
        /// through and returns PointtypeNone.
        /// </summary>
        public static WorldPointType GetWorldTypeByResourceType(ResourceType type)
        {
            WorldPointType result = WorldPointType.PointtypeNone;
            switch (type)
            {
                case ResourceType.Can:
                    result = WorldPointType.PointtypeResourceCan;
                    break;
                case ResourceType.Steel:
                    result = WorldPointType.PointtypeResourceSteel;
                    break;
                case ResourceType.Oil:
                    result = WorldPointType.PointtypeResourceOil;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Resolves the bare name to a full path with FileUtil.GetFileFullPath and loads it. Most
        /// of the Get*SpriteByName helpers below follow this same two-step pattern.
        /// </summary>
        public static Sprite GetSpriteByName(string name)
        {
            string path = FileUtil.GetFileFullPath(name);
            return ResAssets.Load<Sprite>(path);
        }

        /// <summary>
        /// Unlike GetSpriteByName, the argument must already be a full path, because it goes to
        /// ResAssets.Load unchanged.
        /// </summary>
        public static Sprite GetSpriteByPath(string path)
        {
            return ResAssets.Load<Sprite>(path);
        }

        #region 给字体加下划线
        /// <summary>
        /// Builds the underline as a clone of the Text, placed as a child named "Underline" and
        /// filled with underscores to roughly the text's width. It then makes the Text itself
        /// clickable. A second call on the same Text does nothing unless isCanRepeat is true. In
        /// that case the old underline is rebuilt and the click handler is replaced.
        /// </summary>
        public static void CreateLink(Text text, UnityAction onClickBtn, bool isCanRepeat = false)
        {
            if (null == text)
            {
                return;
            }
            // The child's name is how an earlier call is detected, which is why the clone is
            // renamed to "Underline" further down.
            Transform lineTransform = text.transform.Find("Underline");
            if (lineTransform)
            {
                if (!isCanRepeat)
                {
                    // This early return skips rebinding as well, so the earlier onClickBtn stays
                    // attached.
                    return;
                }
                else
                {
                    // The old underline is destroyed immediately rather than at frame end.
                    // Otherwise the Instantiate below would copy it into the new clone as a
                    // grandchild.
                    GameObject.DestroyImmediate(lineTransform.gameObject);
                }
            }
            // Instantiate copies the whole GameObject with its components, including any Button,
            // and that is why the Button is stripped next. Clicks then reach only the original
            // Text's button.
            Text line = UnityEngine.Object.Instantiate(text);
            line.name = "Underline";
            Button lineButton = line.GetComponent<Button>();
            if (null != lineButton)
            {
                GameObject.DestroyImmediate(lineButton);
            }
            // The anchors are stretched from 0 to 1 and the offsets set to zero, so the clone
            // covers exactly the parent Text's rect and lines up with it.
            line.transform.SetParent(text.transform);
            line.transform.localScale = text.transform.localScale;
            RectTransform trans = line.rectTransform;
            trans.anchoredPosition3D = Vector3.zero;
            trans.offsetMax = Vector2.zero;
            trans.offsetMin = Vector2.zero;
            trans.anchorMax = Vector2.one;
            trans.anchorMin = Vector2.zero;
            line.text = "_";
            // Compares one underscore's width with the full text's preferred width. For example, a
            // text 100 wide with an underscore 10 wide gives num = 9. The loop then adds 8
            // underscores to the first, so the line has 9 in total.
            float len = line.preferredWidth;
            float len1 = text.preferredWidth;
            int num = (int)(Mathf.Round(len1 / len)) - 1;
            for (int i = 1; i < num; i++)
            {
                line.text += "_";
            }
            // The prefix character is added after the width count, so it is not part of the
            // measurement above.
            line.text = "'" + line.text;
            Button button = text.gameObject.GetComponent<Button>();
            if (null == button)
            {
                button = text.gameObject.AddComponent<Button>();
            }
            // Clears earlier runtime listeners so that repeated calls with isCanRepeat do not
            // stack handlers. Persistent listeners set in the Inspector are not removed by this
            // call.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(onClickBtn);
        }

        public static Sprite GetAncillarySpriteByName(string btnid)
        {
            string path = FileUtil.GetFileFullPath(btnid);
            return ResAssets.Load<Sprite>(path);
        }

        public static Sprite GetCommonSpriteByName(string name)
        {
            string path = FileUtil.GetFileFullPath(name);
            return ResAssets.Load<Sprite>(path);
        }

        public static Sprite GetInnerCircleSpriteByName(string btnid)
        {
            // Unlike the other name lookups, this one adds the "innercircle_sprite_" prefix to the
            // id before resolving the path.
            string path = FileUtil.GetFileFullPath("innercircle_sprite_" + btnid);
            return ResAssets.Load<Sprite>(path);
        }

        public static Sprite GetTaskSpriteByName(string taskname)
        {
            string path = FileUtil.GetFileFullPath(taskname);
            return ResAssets.Load<Sprite>(path);
        }

        public static Sprite GetSkillSpriteByName(string spritname)
        {
            string path = FileUtil.GetFileFullPath(spritname);

            return ResAssets.Load<Sprite>(path);
        }

        public static Sprite GetSoldierSpriteByName(string spritname)
        {
            string path = FileUtil.GetFileFullPath(spritname); ;
            return ResAssets.Load<Sprite>(path);
        }


        public static Sprite GetCommissionSpriteByName(string spritname)
        {
            string path = FileUtil.GetFileFullPath(spritname); ;
            return ResAssets.Load<Sprite>(path);
        }

        public static Sprite GetItemSpriteByName(string spritname)
        {
            string path = FileUtil.GetFileFullPath(spritname);
            return ResAssets.Load<Sprite>(path);
        }

        /// <summary>
        /// Adds "_b" for the big variant or "_s" for the small one, then loads through the
        /// commission sprite lookup. For example, "gun" with isBig false loads "gun_s".
        /// </summary>
        public static Sprite GetWeaponSpriteByName(string name, bool isBig = false)
        {
            if (isBig)
            {
                name = name + "_b";
            }
            else
            {
                name = name + "_s";
            }

            return GetCommissionSpriteByName(name);
        }
        #endregion

        #region 资源类获取
        public static Sprite GetResIconSpriteSmallByType(ResourceType type)
        {
            return ResAssets.Load<Sprite>(GetResIconSmallByType(type));
        }

        /// <summary>
        /// Returns a full path rather than a sprite. For a type without a case, the empty name
        /// still goes through GetFileFullPath.
        /// </summary>
        public static string GetResIconSmallByType(ResourceType type)
        {
            string icon = string.Empty;
            switch (type)
            {
                case ResourceType.Point:
                    icon = "icon_energy_small";
                    break;
                case ResourceType.Can:
                    icon = "icon_food_small";
                    break;
                case ResourceType.Steel:
                    icon = "icon_gold_small";
                    break;
                case ResourceType.Oil:
                    icon = "icon_oil_small";
                    break;
                case ResourceType.Diamond:
                    icon = "icon_diamond_small";
                    break;
                case ResourceType.Gold:
                    icon = "icon_coin_small";
                    break;
            }

            return FileUtil.GetFileFullPath(icon); ;
        }

        /// <summary>
        /// Returns the raw localization key without translating it, unlike GetResourceNameByType.
        /// Types without a case return an empty string.
        /// </summary>
        public static string GetNameByType(ResourceType type)
        {
            string name = string.Empty;
            switch (type)
            {
                case ResourceType.Can:
                    name = "IDS_Name_Item_1";
                    break;
                case ResourceType.Steel:
                    name = "IDS_Name_Item_2";
                    break;
                case ResourceType.Oil:
                    name = "IDS_Name_Item_3";
                    break;
                case ResourceType.Tombarthite:
                    name = "IDS_Name_Item_4";
                    break;
                case ResourceType.Gold:
                    name = "IDS_Name_Item_10";
                    break;
            }

            return name;
        }

        public static Sprite GetResIconSpriteByType(ResourceType type)
        {
            return ResAssets.Load<Sprite>(GetResIconByType(type));
        }

        /// <summary>
        /// Each Protect variant shares the icon of its base resource. For Steel, Oil and
        /// Tombarthite, VersionBranch.IsFuture picks an alternate icon set. Types without a case
        /// return an empty string and skip the path lookup below.
        /// </summary>
        public static string GetResIconByType(ResourceType type)
        {
            string icon = string.Empty;
            switch (type)
            {
                case ResourceType.Can:
                case ResourceType.ProtectCan:
                    icon = "icon_food";
                    break;
                case ResourceType.Steel:
                case ResourceType.ProtectSteel:
                    if (global::CustomAssets.Scripts.Foundation.VersionBranch.VersionBranch.IsFuture)
                    {
                        icon = "icon_iron";
                    }
                    else
                    {
                        icon = "icon_gold";
                    }
                    break;
                case ResourceType.Oil:
                case ResourceType.ProtectOil:
                    if (global::CustomAssets.Scripts.Foundation.VersionBranch.VersionBranch.IsFuture)
                    {
                        icon = "icon_wood";
                    }
                    else
                    {
                        icon = "icon_oil";
                    }
                    break;
                case ResourceType.Diamond:
                    icon = "icon_diamond";
                    break;
                case ResourceType.Gold:
                    icon = "icon_coin";
                    break;
                case ResourceType.Tombarthite:
                case ResourceType.ProtectTombarthite:
                    if (global::CustomAssets.Scripts.Foundation.VersionBranch.VersionBranch.IsFuture)
                    {
                        icon = "icon_silver";
                    }
                    else
                    {
                        icon = "icon_metal";
                    }
                    break;
                case ResourceType.Population:
                    icon = "icon_population";
                    break;
            }

            if (!string.IsNullOrEmpty(icon))
            {
                icon = FileUtil.GetFileFullPath(icon);
            }
            return icon;
        }

        /// <summary>
        /// Returns localized text. None gives the literal "none", Material and CanMax share one
        /// key, and any unlisted type falls back to the enum's own name.
        /// </summary>
        public static string GetResourceNameByType(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.None:
                    return "none";
                case ResourceType.Can:
                case ResourceType.ProtectCan:
                    return LangUtil.GetString("IDS_Name_Res_1");
                case ResourceType.Steel:
                case ResourceType.ProtectSteel:
                    return LangUtil.GetString("IDS_Name_Res_2");
                case ResourceType.Oil:
                case ResourceType.ProtectOil:
                    return LangUtil.GetString("IDS_Name_Res_3");
                case ResourceType.Tombarthite:
                case ResourceType.ProtectTombarthite:
                    return LangUtil.GetString("IDS_Name_Res_4");
                case ResourceType.Exp:
                    return LangUtil.GetString("IDS_Name_Res_11");
                case ResourceType.Point:
                    return LangUtil.GetString("IDS_Name_Res_12");
                case ResourceType.Currency:
                    return LangUtil.GetString("IDS_Name_Item_13");
                case ResourceType.Diamond:
                    return LangUtil.GetString("IDS_Name_Item_14");
                case ResourceType.Population:
                    return LangUtil.GetString("IDS_Name_Item_15");
                case ResourceType.Exploit:
                    return LangUtil.GetString("IDS_Name_Item_17");
                case ResourceType.Gold:
                    return LangUtil.GetString("IDS_Name_Item_18");
                case ResourceType.Material:
                    return LangUtil.GetString("IDS_Name_Res_19");
                case ResourceType.CanMax:
                    return LangUtil.GetString("IDS_Name_Res_19");
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Casts the integer to HeroType and forwards to the enum overload. issmall is passed
        /// along, but the overload does not read it.
        /// </summary>
        public static Sprite GetHeroTypeSpriteByType(int type, bool issmall = true)
        {
            return GetHeroTypeSpriteByType((HeroType)type, issmall);
        }

        /// <summary>
        /// A HeroType without a case leaves the icon name empty before the path lookup and load.
        /// </summary>
        public static Sprite GetHeroTypeSpriteByType(HeroType ht, bool issmall = true)
        {
            string icon = string.Empty;
            switch (ht)
            {
                case HeroType.All:
                    icon = "所有";
                    break;
                case HeroType.TypeOne:
                    icon = "herotype_buqiang";
                    break;
                case HeroType.TypeTwo:
                    icon = "herotype_jiatelin";
                    break;
                case HeroType.TypeThr:
                    icon = "herotype_pao";
                    break;
                case HeroType.TypeFor:
                    icon = "herotype_juji";
                    break;
            }
            return ResAssets.Load<Sprite>(FileUtil.GetFileFullPath(icon));
        }

        #endregion

        #region 基础数值获取 资源
        public static Sprite GetSpriteByType(int type)
        {
            return ResAssets.Load<Sprite>(GetTypeIconByType(type));
        }

        /// <summary>
        /// Casts the enum to int and uses the numeric cases of the int overload, so the switch
        /// codes there must match the ArmsType values.
        /// </summary>
        public static string GetTypeIconByType(ArmsType type)
        {
            return GetTypeIconByType((int)type);
        }

        /// <summary>
        /// Maps codes 0 to 4 to asset names. Any other code leaves the name empty before the path
        /// lookup.
        /// </summary>
        public static string GetTypeIconByType(int type)
        {
            string icon = string.Empty;

            switch (type)
            {
                case 0:
                    icon = "所有";
                    break;
                case 3:
                    icon = "机甲图标";
                    break;
                case 4:
                    icon = "飞机图标";
                    break;
                case 1:
                    icon = "士兵图标";
                    break;
                case 2:
                    icon = "坦克图标";
                    break;
            }

            return FileUtil.GetFileFullPath(icon);
        }

        /// <summary>
        /// Uses the same codes 1 to 4 as GetTypeIconByType with a "_1" suffix. Code 0 has no case
        /// here.
        /// </summary>
        public static string GetArmyTypeIconByType(int type)
        {
            string icon = string.Empty;

            switch (type)
            {
                case 3:
                    icon = "机甲图标_1";
                    break;
                case 4:
                    icon = "飞机图标_1";
                    break;
                case 1:
                    icon = "士兵图标_1";
                    break;
                case 2:
                    icon = "坦克图标_1";
                    break;
            }

            return FileUtil.GetFileFullPath(icon);
        }

        /// <summary>
        /// Returns localized text. A code outside 1 to 4 passes an empty key to LangUtil.GetString.
        /// </summary>
        public static string GetArmyNameByType(int type)
        {
            string icon = string.Empty;

            switch (type)
            {
                case 3:
                    icon = "IDS_Name_ArmyType_Mecha";
                    break;
                case 4:
                    icon = "IDS_Name_ArmyType_Plane";
                    break;
                case 1:
                    icon = "IDS_Name_ArmyType_Soldier";
                    break;
                case 2:
                    icon = "IDS_Name_ArmyType_Tank";
                    break;
            }
            return LangUtil.GetString(icon);
        }
        #endregion

        #region 武将品质底色
        /// <summary>
        /// Rarities 1 to 5 each have their own color. Any other value, including 0 or 6, gets the
        /// same grey as rarity 1.
        /// </summary>
        public static Color GetColorByRare(int rare)
        {
            switch (rare)
            {
                case 1:
                    return HexToColor("#a2a0a8ff");
                case 2:
                    return HexToColor("#40b486ff");
                case 3:
                    return HexToColor("#2ba1deff");
                case 4:
                    return HexToColor("#7750ffff");
                case 5:
                    return HexToColor("#ff7800ff");
                default:
                    return HexToColor("#a2a0a8ff");
            }
        }

        /// <summary>
        /// Rarities 2 to 5 map to suffixes c, b, a and s. Any other value, rarity 1 included, loads
        /// "rank_" with no suffix.
        /// </summary>
        public static Sprite GetSpriteByHeroRare(int rare)
        {
            string iconname = string.Empty;
            switch (rare)
            {
                case 2:
                    iconname = "c";
                    break;
                case 3:
                    iconname = "b";
                    break;
                case 4:
                    iconname = "a";
                    break;
                case 5:
                    iconname = "s";
                    break;
            }
            return GetSpriteByName(string.Format("rank_{0}", iconname));
        }

        public static Sprite GetSpriteByRare(int rare)
        {
            // The number is inserted into the name as it is. For example, rarity 3 loads
            // "icon_bg_3".
            return GetSpriteByName(string.Format("icon_bg_{0}", rare));
        }

        /// <summary>
        /// Integer division picks the largest unit that gives a non-zero quotient and truncates the
        /// rest. For example, 1,500,000 gives "+1M", 2,500 gives "+2K" and 999 gives "+999". The
        /// "n0" format adds culture-specific group separators, so 1,234,567,890 gives "+1,234M" in
        /// an English culture.
        /// </summary>
        public static string ResourceCountToString(int count)
        {
            string str = "+";

            if (count / mi > 0)
            {
                str += (count / mi).ToString("n0") + "M";
            }
            else if (count / ki > 0)
            {
                str += (count / ki).ToString("n0") + "K";
            }
            else
            {
                str += count.ToString("n0");
            }

            return str;
        }

        /// <summary>
        /// Shows only the largest whole unit, truncated. For example, 7200 gives "2h", 3599 gives
        /// "59m" and 45 gives "45", which has no unit suffix.
        /// </summary>
        public static string SpeedTimeToString(int second)
        {
            string str = string.Empty;

            if (second / hour > 0)
            {
                str = (second / hour).ToString("n0") + "h";
            }
            else if (second / minute > 0)
            {
                str = (second / minute).ToString("n0") + "m";
            }
            else
            {
                str = second.ToString("n0");
            }

            return str;
        }


        public static Sprite GetHeroIconSpritByName(string heroiconname)
        {
            return ResAssets.Load<Sprite>(GetHeroIconByName(heroiconname));
        }

        public static string GetHeroIconByName(string heroiconname)
        {
            return FileUtil.GetFileFullPath(heroiconname);
        }


        #endregion

        /// <summary>
        /// Reads the Troops value of the rank row and divides it by the per-unit cost using integer
        /// division. For example, 1000 troops at cost 30 gives 33. A cost of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static int GetMaxArmyNumByRankAndCost(int ranklevel, int cost)
        {
            int maxtroops = GdsManager.Instance.GetGds<GdsRank>().GetItemById(ranklevel).Troops;
            int maxarmynum = maxtroops / cost;
            return maxarmynum;
        }

        /// <summary>
        /// Adds the floored growth product to the base. For example, base 100, level 10, grow 2.5
        /// and star 1.1 gives 100 + floor(27.5) = 127.
        /// </summary>
        public static int GetHeroPvpParamByFormat(int basedata, int level, float growdata, float staradd)
        {
            int finaldata = basedata + Mathf.FloorToInt(level * growdata * staradd);
            return finaldata;
        }

        /// <summary>
        /// Same as the PvP formula, with an extra rate factor inside the floor. With the PvP
        /// example and rate 2, the result is 100 + floor(55) = 155.
        /// </summary>
        public static int GetHeroPveParamByFormat(int basedata,int level,float growdata,float staradd,float rate)
        {
            int finaldata = basedata + Mathf.FloorToInt(level * growdata * staradd * rate);
            return finaldata;
        }

        /// <summary>
        /// Converts both tiles to world positions and takes the Euclidean distance on the x and z
        /// axes only, ignoring height. The result is symmetric, so swapping the arguments gives the
        /// same value.
        /// </summary>
        public static double V2Distance(TilePoint to, TilePoint from)
        {
            Vector3 from_world = WorldMapHelper.GetPositionByCoord(to);
            Vector3 to_world = WorldMapHelper.GetPositionByCoord(from);
            float xdiff = from_world.x - to_world.x;
            float zdiff = from_world.z - to_world.z;
            return Mathf.Sqrt(Mathf.Pow(xdiff, 2) + Mathf.Pow(zdiff, 2));
        }

        public static int GetMarchTimeByPoint(TilePoint to, TilePoint from)
        {
            // The distance is divided by RequestNetManager.Speed and cast to int before the
            // multiplication by 1000. The result therefore moves in whole-second steps of
            // milliseconds. For example, distance 25 at speed 10 gives 2.5, which becomes 2 and
            // then 2000.
            int time = (int)(V2Distance(to,from) / RequestNetManager.Speed) * 1000;
            return time;
        }

        /// <summary>
        /// 获得武将的战力和体力
        /// </summary>
        /// <param name="ph"></param>
        /// <returns></returns>
        public static Vector2 GetHeroDataByTypeIdAndStarAndLevel(ProtoHero ph)
        {
            // x holds power and y holds stamina, both starting from the hero's base values in the
            // hero table.
            Vector2 result = new Vector2();
            Vector2 growInfo = new Vector2();
            int type_id = ph.TypeId;
            // 获得对应的星级
            int nextstar = ph.Star;
            int level = ph.Level;
            // 查看该武将基础描述表
            HeroList singlehero = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(type_id);
            result.x = singlehero.BasePower;
            result.y = singlehero.BaseStamina;
            growInfo.x = singlehero.PowerGrow;
            growInfo.y = singlehero.StaminaGrow;
            // 获得星级参数
            StarAttribute singlestarattribute = GdsManager.Instance.GetGds<GdsStarAttribute>().GetItemById(nextstar);

            // If the star level has no StarAttribute row, the growth multiplier stays at 1.
            float fi = 1f;
            if(singlestarattribute != null)
            {
                fi = singlestarattribute.StarMin;
            }
            // Growth applies from level 2 onward. For example, base power 100, PowerGrow 10, level
            // 5 and StarMin 1.2 gives 100 + 4 × 10 × 1.2 = 148.
            result.x += (level-1) * growInfo.x * fi;
            result.y += (level-1) * growInfo.y * fi;
            // 获得对应星级的天赋
            List<HeroTalent> talentlist = GdsManager.Instance.GetGds<GdsHeroTalent>().GetItemList(singlehero.HeroTalentType, ph.Star);
            foreach (HeroTalent singletalent in talentlist)
            {
                // 如果有这个天赋
                if (ph.TalentPositions.Contains(singletalent.PointPosition))
                {
                    // 增加战力
                    if (singletalent.StrengthImprove != 0)
                    {
                        result.x += singletalent.StrengthImprove;
                    }
                    // 增加体力
                    if (singletalent.StaminaImprove != 0)
                    {
                        result.y += singletalent.StaminaImprove;
                    }
                }
            }

            // 之前星级开启的天赋
            nextstar = Math.Min(5, ph.Star - 1);
            for (int n = nextstar; n > 0; n--)
            {
                // 查看星级对应的天赋
                List<HeroTalent> beforetalentlist = GdsManager.Instance.GetGds<GdsHeroTalent>().GetItemList(singlehero.HeroTalentType, n);
                foreach (HeroTalent singletalent in beforetalentlist)
                {
                    if (!ph.TalentPositions.Contains(singletalent.PointPosition))
                    {
                        continue;
                    }
                    //增加战力
                    if (singletalent.StrengthImprove != 0)
                    {
                        result.x += singletalent.StrengthImprove;
                    }
                    // 增加体力
                    if (singletalent.StaminaImprove != 0)
                    {
                        result.y += singletalent.StaminaImprove;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Equivalent to defense / (100 + defense), which approaches 1 without reaching it. For
        /// example, defense 50 gives 0.5 / 1.5 ≈ 0.333, and defense 0 gives 0.
        /// </summary>
        public static float GetDefenseMinus(int defense)
        {
            return (float)(0.01 * defense / (1d + 0.01 * defense));
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so the children, and the childCount, are
        /// still present for the rest of the current frame. The target object itself is kept.
        /// </summary>
        public static void ClearAllChild(GameObject targetObj)
        {
            foreach (Transform trans in targetObj.transform)
            {
                GameObject.Destroy(trans.gameObject);
            }
        }

        /// <summary>
        /// Sets the layer on descendants but never on targetObj itself. When isAllSet is false,
        /// only the direct children change. LayerMask.NameToLayer returns -1 for a layer name that
        /// does not exist.
        /// </summary>
        public static void SetObjLayer(GameObject targetObj, string layerName = "Default",bool isAllSet = true)
        {
            foreach (Transform trans in targetObj.transform)
            {
                trans.gameObject.layer = LayerMask.NameToLayer(layerName);

                if(isAllSet)
                {
                    if(trans.gameObject.transform.childCount > 0)
                    {
                        SetObjLayer(trans.gameObject,layerName,true);
                    }
                }

            }
        }

        public static string ColorToHex(Color color)
        {
            int r = Mathf.RoundToInt(color.r * 255f);
            int g = Mathf.RoundToInt(color.g * 255f);
            int b = Mathf.RoundToInt(color.b * 255f);
            int a = Mathf.RoundToInt(color.a * 255f);
            // Produces uppercase RRGGBBAA with no leading '#'. For example, Color.red gives
            // "FF0000FF". HexToColor expects the '#' form, so this output needs the prefix added
            // before it can be parsed back.
            string hex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b,a);
            return hex;
        }

        public static Color HexToColor(string hex)
        {
            Color color = Color.red;
            // An out argument is always assigned by the callee, so the Color.red initial value
            // never reaches the caller. The result is whatever TryParseHtmlString writes.
            ColorUtility.TryParseHtmlString(hex, out color);
            return color;
        }

        /// <summary>
        /// Divisors for ResourceCountToString. A static field initializer runs before the class's
        /// static methods can read the field, so declaring these at the end of the class is not a
        /// problem.
        /// </summary>
        private static int ki = 1000;
        private static int mi = 1000000;

        // 时间常量
        private static int hour = 3600;
        /// <summary>
        /// Seconds per minute. It is used with hour as a divisor in SpeedTimeToString.
        /// </summary>
        private static int minute = 60;
    }
}
