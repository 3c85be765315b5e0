using Com.Albetro.Cod.Protocol;

/// <summary>
/// Reports how many of one wounded troop type a hospital row has chosen.
/// </summary>
public delegate void OnSelectTreatSoldier(ArmyInfo armyInfo, int count);
