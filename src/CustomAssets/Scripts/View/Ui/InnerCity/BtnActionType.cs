/*
 * Actions are grouped by hundreds: 1 to 10, then 101 to 103, 201 to 202, 301 to 302, and 401 to
 * 407 with gaps. The default value 0 matches no member.
 */
namespace CustomAssets.Scripts.View.Ui.InnerCity
{
    public enum BtnActionType
    {
        Detail =1,
        Ok =2,
        Cancle =3,
        CompleteNow =4,
        Recovery = 5,
        UpGrade = 6,
        SpeedUp = 7,
        SubBuild = 8,
        BuildingRotate = 9,
        DecorationPlace =10,
        Train = 101,    //训练兵种或维修士兵
        SoldierList = 102,  //士兵列表
        Heal = 103, //兵营维修士兵
        Summon = 201,   //是否召唤出说是预览界面
        HeroSchool = 202, //进入天赋系统
        Collect = 301,    //    始发采集
        OutResouces = 302,//    外城采集建筑
        Pve = 401, //前往联盟副本
        SubMission = 402, //前往副本关卡
        DefendFormation = 405,    //布置防守阵型
        OutBuildingIIustrated = 407, //查看外建筑图鉴
    }
}
