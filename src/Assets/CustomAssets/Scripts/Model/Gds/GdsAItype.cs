/*
 * Parses the serialized AItype array in RowData into a dictionary keyed by Id and serves lookups
 * from it. LoadData must run before any lookup; until then every id returns null.
 */
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.Gds
{

public class GdsAItype : BaseGds
{
	private readonly Dictionary<int, UFramework.AItype> _dic = new Dictionary<int, UFramework.AItype>();

	public GdsAItype()
	{
	}

	public override void LoadData()
	{
		base.LoadData();
		UFramework.AItype_ARRAY lists = UFramework.AItype_ARRAY.Parser.ParseFrom(RowData);
		foreach (UFramework.AItype item in lists.Items)
		{
			// On duplicate ids the first item read is kept; later ones are logged and skipped.
			if (_dic.ContainsKey(item.Id))
			{
				System.Console.WriteLine("AItype 数据中有Id重复数据!! Id:" + item.Id);
				continue;
			}

			_dic.Add(item.Id, item);
		}
	}

	public UFramework.AItype GetItemById(int id)
	{
		// A missing id yields null rather than an exception.
		if (_dic.ContainsKey(id))
			return _dic[id];
		return null;
	}

	public Dictionary<int, UFramework.AItype> GetAllItem()
	{
		return _dic;
	}
}
}
