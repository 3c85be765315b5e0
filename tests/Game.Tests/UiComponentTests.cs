/*
 * Builds single UI components under a fresh "Ui" object and drives them with clicks through the
 * Terminal, as a player would. Child finds or makes a named child of that root, so a test and the
 * helpers that look up the same name share one object. Set fills fields by reflection, public or
 * not, where a component has no other way to be given its parts. Rows is the table's data source
 * and records every cell it hands out, so two updates can be compared. Dispose destroys the root
 * and everything under it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.UI.TableView;
using Assets.CustomAssets.Scripts.View.Ui.BackPackView;
using CustomAssets.Scripts.View.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UiComponentTests : IDisposable
    {
        private readonly GameObject _root = new GameObject("Ui");

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_root);
        }

        [Fact]
        public void TableViewMakesOneCellPerRowThroughItsDataSourceAndReusesThem()
        {
            var table = Child("Table").AddComponent<TableView>();
            Set(table, "Content", Child("Content").AddComponent<RectTransform>());
            var template = new GameObject("Row");
            template.AddComponent<TableViewItem>();
            var source = new Rows { Names = { "a", "b", "c" } };

            // The first update asks for three cells. Cells is then cleared and a row dropped, so
            // after the second update Cells holds only the two cells that update used.
            table.UpdateTable(source, template, 3);
            var made = new List<TableViewItem>(source.Cells);
            source.Cells.Clear();
            source.Names.RemoveAt(2);
            table.UpdateTable(source, template, 2);

            Assert.Equal(new[] { "Row 0", "Row 1" }, source.Cells.ConvertAll(c => c.name));
            // Every cell of the second update is one made by the first, so the table reused cells
            // instead of making new ones.
            Assert.All(source.Cells, cell => Assert.Contains(cell, made));
            // Rows are 40 high by tableCellSizeForIndex and stack downwards: row 0 sits at y 0 and
            // row 1 at -40.
            Assert.Equal(-40f, source.Cells[1].transform.localPosition.y);
            Assert.Equal(2, Count(active: true));
            // The third cell, which the two rows no longer need, stays under Content but is turned
            // off.
            Assert.Equal(1, Count(active: false));
            // The template was never parented under _root, so Dispose would not destroy it.
            UnityEngine.Object.DestroyImmediate(template);
        }

        [Fact]
        public void ClickingACodToggleOfAGroupTurnsTheOtherOffAndTellsItsListeners()
        {
            var group = _root.AddComponent<ToggleGroup>();
            var first = Toggle("First", group, true);
            var second = Toggle("Second", group, false);
            var changes = new List<string>();
            // First's listener is assigned with = while second's is added with +=; either way each
            // should hear only its own change.
            first.onValueChanged = on => changes.Add("first " + on);
            second.onValueChanged += on => changes.Add("second " + on);
            var item = second.gameObject.AddComponent<CodItemToggle>();
            Set(item, "Tog", second);
            Set(item, "NewMark1", Child("NewMark1"));
            Set(item, "NewMark2", Child("NewMark2"));
            // One frame lets the new components start before SetNew is called on the item.
            PlayerLoop.RunFrame();
            item.SetNew(true);

            Terminal.Execute("click Ui/Second", TextWriter.Null);
            // The second click lands on a toggle that is already on, and the single "second True"
            // entry shows it neither turned it off nor told the listeners again.
            Terminal.Execute("click Ui/Second", TextWriter.Null);

            Assert.False(first.IsOn);
            Assert.True(second.IsOn);
            Assert.Equal(new[] { "first False", "second True" }, changes);
            // After SetNew(true) and the clicks, NewMark2 is the mark showing and NewMark1 is
            // hidden.
            Assert.True(_root.transform.Find("NewMark2").gameObject.activeSelf);
            Assert.False(_root.transform.Find("NewMark1").gameObject.activeSelf);
        }

        [Fact]
        public void APointerResponserClickedThroughTheTerminalReportsItselfToEveryListener()
        {
            var responser = Child("Building").AddComponent<PointerResponser>();
            var heard = new List<string>();
            Action<PointerResponser, PointerEventData> down = (sender, data) => heard.Add("down " + sender.name);
            Action<PointerResponser, PointerEventData> click = (sender, data) => heard.Add("click " + sender.name);
            // The events are static, so the handlers are removed in finally; a failed click then
            // leaves nothing behind to hear later tests.
            PointerResponser.PointerDownEvent += down;
            PointerResponser.PointerClickEvent += click;
            try
            {
                Terminal.Execute("click Ui/Building", TextWriter.Null);
            }
            finally
            {
                PointerResponser.PointerDownEvent -= down;
                PointerResponser.PointerClickEvent -= click;
            }

            // One click raises the down event before the click event, and each passes the
            // responder as sender.
            Assert.Equal(new[] { "down Building", "click Building" }, heard);
        }

        private GameObject Child(string name)
        {
            // Finding an existing child first is what lets Count's Child("Content") read the same
            // object the test gave the table.
            var existing = _root.transform.Find(name);
            if (existing != null)
            {
                return existing.gameObject;
            }
            var child = new GameObject(name);
            // Passing false keeps the child's local position and scale as made, rather than
            // changing them to keep its place in the world.
            child.transform.SetParent(_root.transform, false);
            return child;
        }

        private CodToggle Toggle(string name, ToggleGroup group, bool isOn)
        {
            // The Unity Toggle is set up with its group and starting state before the CodToggle is
            // added on the same object.
            var toggle = Child(name).AddComponent<Toggle>();
            toggle.group = group;
            toggle.isOn = isOn;
            return toggle.gameObject.AddComponent<CodToggle>();
        }

        private int Count(bool active)
        {
            var count = 0;
            // Counts the direct children of Content, which are the table's cells, whether they are
            // on or off.
            foreach (Transform cell in Child("Content").transform)
            {
                count += cell.gameObject.activeSelf == active ? 1 : 0;
            }
            return count;
        }

        private static void Set(object target, string field, object value)
        {
            // GetField returns null for a name that does not exist, so a mistyped field name ends
            // in a NullReferenceException here.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        private class Rows : TableViewDataSource
        {
            public readonly List<string> Names = new List<string>();
            public readonly List<TableViewItem> Cells = new List<TableViewItem>();

            public Vector2 tableCellSizeForIndex(TableView table, int idx)
            {
                return new Vector2(100, 40);
            }

            public TableViewItem tableCellAtIndex(TableView table, int idx)
            {
                // Each cell comes from the table's FreeCell and is recorded, so the test can tell
                // which cells served each update.
                var cell = table.FreeCell(idx);
                Cells.Add(cell);
                return cell;
            }
        }
    }
}
