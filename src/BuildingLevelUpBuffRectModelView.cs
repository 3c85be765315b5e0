/*
 * Model view for one row of a building level-up panel, in one of two modes. SetUnlockData fills
 * the three Param values for an unlock requirement, while SetBuffData fills the index, buff id and
 * current and next buff values. Each property setter ignores a value equal to the stored one. Each
 * Set method calls SafePostDataChangeEvent once, after all its fields are written. Fields
 * belonging to the mode not being set keep whatever values they had.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;

public class BuildingLevelUpBuffRectModelView : ModelViewBase
{
    private BuildingLevelUpBuffType _buildingLevelUpBuffType;
    /// <summary>
    /// 建筑类型
    /// </summary>
    public BuildingLevelUpBuffType BuildingLevelUpBuffType
    {
        get { return _buildingLevelUpBuffType; }
        private set
        {
            if (_buildingLevelUpBuffType == value)
            {
                return;
            }
            _buildingLevelUpBuffType = value;
        }
    }
    
    private int _param1;
    /// <summary>
    /// a:城堡级数要求
    /// </summary>
    public int Param1
    {
        get { return _param1; }
        private set
        {
            if (_param1 == value)
            {
                return;
            }
            _param1 = value;
        }
    }
    
    private int _param2;
    /// <summary>
    /// a:建筑id
    /// </summary>
    public int Param2
    {
        get { return _param2; }
        private set
        {
            if (_param2 == value)
            {
                return;
            }
            _param2 = value;
        }
    }
    
    private int _param3;
    /// <summary>
    /// a:建筑等级
    /// </summary>
    public int Param3
    {
        get { return _param3; }
        private set
        {
            if (_param3 == value)
            {
                return;
            }
            _param3 = value;
        }
    }
    
    private int _buffId;
    /// <summary>
    /// buffid
    /// </summary>
    public int BuffId
    {
        get { return _buffId; }
        private set
        {
            if (_buffId == value)
            {
                return;
            }
            _buffId = value;
        }
    }
    
    private int _curBuffValue;
    /// <summary>
    /// 现有buff
    /// </summary>
    public int CurBuffValue
    {
        get { return _curBuffValue; }
        private set
        {
            if (_curBuffValue == value)
            {
                return;
            }
            _curBuffValue = value;
        }
    }
    
    private int _nextBuffValue;
    /// <summary>
    /// 升级后buff
    /// </summary>
    public int NextBuffValue
    {
        get { return _nextBuffValue; }
        private set
        {
            if (_nextBuffValue == value)
            {
                return;
            }
            _nextBuffValue = value;
        }
    }

    /// <summary>
    /// Position of the row in its list. Unlike the other members it has a public setter, and here
    /// only SetBuffData assigns it.
    /// </summary>
    private int _index;

    public int Index
    {
        get => _index;
        set => _index = value;
    }


    /// <summary>
    /// Marks the row as UnlockType; BuffId, CurBuffValue, NextBuffValue and Index keep the values
    /// from any earlier SetBuffData call.
    /// </summary>
    public void SetUnlockData(int param1, int param2, int param3)
    {
        BuildingLevelUpBuffType = BuildingLevelUpBuffType.UnlockType;
        Param1 = param1;
        Param2 = param2;
        Param3 = param3;
        SafePostDataChangeEvent();
    }
    
    /// <summary>
    /// Marks the row as BuffType and leaves Param1 to Param3 unchanged. Example: SetBuffData(2,
    /// 101, 5, 8) stores Index 2, BuffId 101, CurBuffValue 5 and NextBuffValue 8.
    /// </summary>
    public void SetBuffData(int index,int buffId,int curBuffValue,int nextBuffValue)
    {
        Index = index;
        BuildingLevelUpBuffType = BuildingLevelUpBuffType.BuffType;
        BuffId = buffId;
        CurBuffValue = curBuffValue;
        NextBuffValue = nextBuffValue;
        SafePostDataChangeEvent();
    }
}
