/*
 * Tests the panel's SQL window list by calling its private button handlers directly with Click and
 * by reading its private controls with Field, so no window has to be shown or clicked. The panel
 * keeps an ArrayList of sql_window objects next to a ListBox of their titles. The tests check that
 * opening a window, closing it from the panel, or a window disposing itself keeps the two lists in
 * step and moves the selection. Tests in this assembly run one at a time, as set by
 * CollectionBehavior.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using AccessManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The window jobs, through the panel's own handlers as its buttons call them.
    /// </summary>
    public class WindowTests
    {
        internal static T Field<T>(object form, string name)
        {
            // Looks up a non-public instance field on the object's runtime type. A wrong name
            // makes GetField return null, which ends in a NullReferenceException, and a wrong T
            // gives an InvalidCastException.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        internal static void Click(object form, string handler, EventArgs args = null)
        {
            // Handlers take (sender, EventArgs). Sender is passed as null and args default to
            // EventArgs.Empty, so each handler runs without a sender.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, args ?? EventArgs.Empty });
        }

        [Fact]
        public void StartsWithExecuteAndQueryDisabled()
        {
            using (AccessManagerPanel panel = new AccessManagerPanel())
            {
                Assert.False(Field<Button>(panel, "execute_btn").Enabled);
                Assert.False(Field<Button>(panel, "query_btn").Enabled);
                // The icon and the button image are expected to be loaded by the constructor.
                Assert.NotNull(panel.Icon);
                Assert.NotNull(Field<Button>(panel, "browse_btn").Image);
            }
        }

        [Fact]
        public void NewWindowIsShownListedAndSelected()
        {
            using (AccessManagerPanel panel = new AccessManagerPanel())
            {
                Click(panel, "newtab_btn_Click");
                sql_window window = (sql_window)Field<ArrayList>(panel, "windows")[0];
                ListBox list = Field<ListBox>(panel, "windows_lbx");
                Assert.True(window.Visible);
                Assert.Equal("SQL Window", list.Items[0]);
                Assert.Equal(0, list.SelectedIndex);
                window.Dispose();
            }
        }

        [Fact]
        public void CloseWindowRemovesTheSelectedOneAndMovesTheSelection()
        {
            using (AccessManagerPanel panel = new AccessManagerPanel())
            {
                ArrayList windows = Field<ArrayList>(panel, "windows");
                ListBox list = Field<ListBox>(panel, "windows_lbx");
                for (int i = 0; i < 3; i++)
                    Click(panel, "newtab_btn_Click");
                object first = windows[0], second = windows[1], third = windows[2];

                // Closing index 0 shifts the other two windows down, so the selection is expected
                // on second, which is now at index 0.
                list.SelectedIndex = 0;
                Click(panel, "closetab_btn_Click");
                Assert.True(((sql_window)first).IsDisposed);
                Assert.Equal(new[] { second, third }, windows.ToArray());
                Assert.Equal(2, list.Items.Count);
                Assert.Same(second, windows[list.SelectedIndex]);

                // Closing the last entry moves the selection back to index 0, the only entry left.
                list.SelectedIndex = 1;
                Click(panel, "closetab_btn_Click");
                Assert.True(((sql_window)third).IsDisposed);
                Assert.Equal(new[] { second }, windows.ToArray());
                Assert.Equal(0, list.SelectedIndex);
                ((sql_window)second).Dispose();
            }
        }

        [Fact]
        public void WindowClosedByItselfLeavesBothLists()
        {
            using (AccessManagerPanel panel = new AccessManagerPanel())
            {
                Click(panel, "newtab_btn_Click");
                Click(panel, "newtab_btn_Click");
                ArrayList windows = Field<ArrayList>(panel, "windows");
                object kept = windows[1];
                ((sql_window)windows[0]).Dispose();
                Assert.Equal(new[] { kept }, windows.ToArray());
                Assert.Single(Field<ListBox>(panel, "windows_lbx").Items);
                Click(panel, "newtab_btn_Click");
                ((sql_window)windows[1]).Dispose();
                Click(panel, "closetab_btn_Click");
                Assert.Equal(new[] { kept }, windows.ToArray());
                Assert.False(((sql_window)kept).IsDisposed);
                ((sql_window)kept).Dispose();
            }
        }
    }
}
