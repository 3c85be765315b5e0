using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.UI.TableView
{
    /// <summary>
    /// The base of a TableView's cells; the cell template carries one.
    /// </summary>
    public class TableViewItem : MonoBehaviour
    {
    }
}
