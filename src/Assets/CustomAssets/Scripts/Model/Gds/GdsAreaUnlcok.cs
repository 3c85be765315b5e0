/*
 * Parses the serialized AreaUnlcok array in RowData into a dictionary keyed by Id and serves
 * lookups from it. LoadData must run first; until then lookups return null.
 */
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

public class GdsAreaUnlcok : BaseGds
{
	private readonly Dictionary<int, UFramework.AreaUnlcok> _dic = new Dictionary<int, UFramework.AreaUnlcok>();

	public GdsAreaUnlcok()
	{
	}

	public override void LoadData()
	{
		base.LoadData();
		UFramework.AreaUnlcok_ARRAY lists = UFramework.AreaUnlcok_ARRAY.Parser.ParseFrom(RowData);
		foreach (UFramework.AreaUnlcok item in lists.Items)
		{
			// On duplicate ids the first item read is kept; later ones are logged and skipped.
			if (_dic.ContainsKey(item.Id))
			{
				System.Console.WriteLine("AreaUnlcok 数据中有Id重复数据!! Id:" + item.Id);
				continue;
			}

			_dic.Add(item.Id, item);
		}
	}

	public UFramework.AreaUnlcok GetItemById(int id)
	{
		if (_dic.ContainsKey(id))
			return _dic[id];
		return null;
	}

	/// <summary>
	/// Returns the live dictionary itself, so changes made by callers alter what GetItemById later
	/// finds.
	/// </summary>
	public Dictionary<int, UFramework.AreaUnlcok> GetAllItem()
	{
		return _dic;
	}
}
}
