/*
 * Exercises the INI helpers and the small UI helpers of the common library against real files and
 * WinForms objects. ConfigProcessor works in a temporary folder that each test instance creates
 * and deletes, so the file starts absent. The tests trace how plain key=value pairs and tagged
 * multiline blocks are read, rewritten in place and appended. The UI tests change static
 * MessageProcessor state and restore it in finally blocks, catch standard message boxes through
 * UiHelper.CatchBoxes, and redirect Console output to check the debug printer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NordeRex.CommonBLL;
using Xunit;

namespace Lorledor.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test and disposes it afterwards, so each test gets its
    /// own empty folder through the constructor and Dispose.
    /// </summary>
    public class CommonBLLTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in "N" form (32 hex digits, no dashes) keeps the folder name unique per
        /// instance, so tests never share a file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "nrx-" + Guid.NewGuid().ToString("N"));
        private readonly string ini;

        public CommonBLLTests()
        {
            Directory.CreateDirectory(dir);
            // Only the path is built; the file itself is not created, and the first assertions
            // rely on that.
            ini = Path.Combine(dir, "a.ini");
        }

        public void Dispose()
        {
            // The recursive delete also removes every file the test wrote inside the folder.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void IniValuesReadWriteAndFallBackToDefaults()
        {
            // With no file yet, writing fails instead of creating the file, and reading returns
            // the caller's default.
            Assert.False(ConfigProcessor.Write_String(ini, "Shop", "Name", "x"));
            Assert.Equal("none", ConfigProcessor.Read_String(ini, "Shop", "Name", "none"));

            // The seeded file has spaces around a value, a comment line and a blank line ending
            // the first section, all with CRLF endings, so the expected text further down shows
            // what the writer keeps.
            File.WriteAllText(ini, "[Shop]\r\nName = Corner \r\n; note\r\n\r\n[Other]\r\nTills=9\r\n");
            // Section and key lookups ignore case, and the value is trimmed: " Corner " reads as
            // "Corner".
            Assert.Equal("Corner", ConfigProcessor.Read_String(ini, "shop", "NAME", "none"));
            Assert.True(ConfigProcessor.Write_Int(ini, "Shop", "Tills", 3));
            Assert.True(ConfigProcessor.Write_Boolean(ini, "Shop", "Open", true));
            Assert.True(ConfigProcessor.Write_String(ini, "SHOP", "name", "Big"));
            Assert.True(ConfigProcessor.Write_String(ini, "New", "Rate", "1.5"));
            // An existing key is replaced in place with the caller's spelling and no padding. New
            // keys go after the section's last non-blank line and before its blank separator, and
            // a missing section is appended at the end. Written lines end in "\n" while untouched
            // lines keep "\r\n". The boolean is stored as "1", and the other section's key of the
            // same name is left alone.
            Assert.Equal("[Shop]\r\nname=Big\r\n; note\r\nTills=3\nOpen=1\n\r\n[Other]\r\nTills=9\r\n[New]\nRate=1.5\n", File.ReadAllText(ini));

            Assert.Equal(3, ConfigProcessor.Read_Int(ini, "Shop", "Tills", 7));
            Assert.Equal(9, ConfigProcessor.Read_Int(ini, "Other", "Tills", 7));
            // A value that is not an integer ("Big") yields the default, just as a missing key
            // does.
            Assert.Equal(7, ConfigProcessor.Read_Int(ini, "Shop", "Name", 7));
            Assert.Equal(7, ConfigProcessor.Read_Int(ini, "Shop", "Missing", 7));
            Assert.True(ConfigProcessor.Read_Boolean(ini, "Shop", "Open", false));
            // A present value other than the stored true form reads as false, not as the default:
            // "3" gives false although the default is true.
            Assert.False(ConfigProcessor.Read_Boolean(ini, "Shop", "Tills", true));
            Assert.True(ConfigProcessor.Read_Boolean(ini, "Shop", "Missing", true));
            Assert.Equal(1.5, ConfigProcessor.Read_Double(ini, "New", "Rate", 2.5));
            // Doubles fall back to the default the same way when the text does not parse.
            Assert.Equal(2.5, ConfigProcessor.Read_Double(ini, "Shop", "Name", 2.5));

            ConfigProcessor.Write_String(ini, "Shop", "Empty", "");
            // An empty stored value is treated as absent and returns the default.
            Assert.Equal("dflt", ConfigProcessor.Read_String(ini, "Shop", "Empty", "dflt"));
            ConfigProcessor.Write_String(ini, "Shop", "Long", new string('x', 5000));
            // Reads are capped at one character less than MaxValueStringLength, however long the
            // stored value is.
            Assert.Equal(ConfigProcessor.MaxValueStringLength - 1, ConfigProcessor.Read_String(ini, "Shop", "Long", "").Length);
        }

        [Fact]
        public void MultilineBlocksReadWriteInStringAndListForms()
        {
            // This file uses bare "\n" endings and leaves the second section empty and last.
            File.WriteAllText(ini, "[Shop]\nName=x\n[Other]\n");
            // Unlike Write_String, the multiline writer does not add a missing section; it returns
            // false instead.
            Assert.False(ConfigProcessor.WriteMultilineContent(ini, "Missing", "Notes", "a"));
            Assert.True(ConfigProcessor.WriteMultilineContent(ini, "Shop", "Notes", new List<string> { "first", "", "second" }));
            List<string> list = null;
            // The overload with the flag before the ref list drops the empty line when the flag is
            // true.
            Assert.True(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", true, ref list));
            Assert.Equal(new[] { "first", "second" }, list);
            // The overload with the flag after the ref keeps blank lines when the flag is false,
            // so all three entries come back.
            Assert.True(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", ref list, false));
            Assert.Equal(new[] { "first", "", "second" }, list);
            // Inserting the block leaves the section's ordinary key readable.
            Assert.Equal("x", ConfigProcessor.Read_String(ini, "Shop", "Name", ""));

            // An existing block is replaced in place.
            Assert.True(ConfigProcessor.WriteMultilineContent(ini, "Shop", "Notes", "  only  "));
            string text = "";
            Assert.True(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", ref text));
            // The string form comes back trimmed.
            Assert.Equal("only", text);
            // A section without the block and a missing section both report false.
            Assert.False(ConfigProcessor.ReadMultilineContent(ini, "Other", "Notes", ref text));
            Assert.False(ConfigProcessor.ReadMultilineContent(ini, "Nowhere", "Notes", ref text));

            // Empty and blank blocks.
            Assert.True(ConfigProcessor.WriteMultilineContent(ini, "Shop", "Notes", new List<string>()));
            // The block is stored between tags named after the key, here with nothing between
            // them.
            Assert.Contains("<Notes></Notes>", File.ReadAllText(ini));
            // An empty block reads as not found even when blank lines are kept.
            Assert.False(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", ref text, false));
            ConfigProcessor.WriteMultilineContent(ini, "Shop", "Notes", "\n  \n");
            // A whitespace-only block fails the default read but succeeds with blanks kept, giving
            // an empty string.
            Assert.False(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", ref text));
            Assert.True(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", ref text, false));
            Assert.Equal("", text);
            // A missing file also reads as false rather than throwing.
            Assert.False(ConfigProcessor.ReadMultilineContent(Path.Combine(dir, "none.ini"), "Shop", "Notes", ref text));

            // Each section keeps its own block, and an empty one does not reach into the next.
            Assert.True(ConfigProcessor.WriteMultilineContent(ini, "Other", "Notes", "b"));
            Assert.True(ConfigProcessor.ReadMultilineContent(ini, "Other", "Notes", ref text));
            Assert.Equal("b", text);
            // The first section's block is emptied while the second still holds one, so a read
            // that ran past its own section would find "b".
            Assert.True(ConfigProcessor.WriteMultilineContent(ini, "Shop", "Notes", ""));
            Assert.False(ConfigProcessor.ReadMultilineContent(ini, "Shop", "Notes", ref text, false));
            // A failed read leaves the ref argument unchanged, so the text from the earlier read
            // is still there.
            Assert.Equal("b", text);
        }
    }
}

namespace Lorledor.Tests
{
    /// <summary>
    /// These tests change static MessageProcessor state, so each change is undone in a finally
    /// block before the test continues.
    /// </summary>
    public class CommonBLLUiTests
    {
        [Fact]
        public void MessagesGoToTheCustomHandlerOrFallBack()
        {
            List<string> seen = new List<string>();
            // Records each call as type:message:title and answers questions with Yes, so an
            // affirmative answer can come only from this handler.
            DisplayMessageHandler handler = (owner, type, msg, title) =>
            {
                seen.Add(type + ":" + msg + ":" + title);
                return type == eMessageBoxType.Question ? DialogResult.Yes : DialogResult.OK;
            };
            // The flag is static; the finally block below clears it so later tests see the
            // standard boxes.
            MessageProcessor.UseCustomizedForm = true;
            try
            {
                // The flag is on but no handler is registered: no question box, and the answer is
                // "no"; information and errors still reach the standard box.
                List<string> boxes = UiHelper.CatchBoxes(() =>
                {
                    Assert.False(MessageProcessor.AskForAffirm(null, "sure?", "ask"));
                    MessageProcessor.Information(null, "info", "i");
                    MessageProcessor.Error(null, "bad", "e");
                });
                // Only these two texts appear, so the question produced no box at all.
                Assert.Equal(new[] { "info", "bad" }, boxes);

                MessageProcessor.DisplayMessageEvent += handler;
                // The handler's Yes makes the question return true.
                Assert.True(MessageProcessor.AskForAffirm(null, "sure?", "ask"));
                MessageProcessor.Error(null, "bad", "e");
                MessageProcessor.Information(null, "info", "i");
                // Errors reach the handler with the Warning type, and the calls are recorded in
                // the order they were made.
                Assert.Equal(new[] { "Question:sure?:ask", "Warning:bad:e", "Information:info:i" }, seen);
            }
            finally
            {
                // The handler is removed before the flag is cleared, so no later call reaches it.
                MessageProcessor.DisplayMessageEvent -= handler;
                MessageProcessor.UseCustomizedForm = false;
            }

            // Without the flag the standard boxes are shown, and "Yes" confirms.
            bool answer = false;
            // The second argument answers the caught boxes with Yes; MSG_I shows its text the same
            // way Information does.
            Assert.Equal(new[] { "sure?", "info" }, UiHelper.CatchBoxes(() =>
            {
                answer = MessageProcessor.AskForAffirm(null, "sure?", "ask");
                MessageProcessor.MSG_I(null, "info", "i");
            }, DialogResult.Yes));
            Assert.True(answer);
            // Assert.Throws needs the exact type, so EX must throw System.Exception itself, not a
            // subclass.
            Assert.Throws<Exception>(() => MessageProcessor.EX("boom"));
        }

        [Fact]
        public void ColumnSorterOrdersAListView()
        {
            ListView view = new ListView();
            view.CreateControl();
            // The second column holds numbers as text, chosen so that string order and numeric
            // order differ.
            foreach (string[] row in new[] { new[] { "b", "10" }, new[] { "A", "9" }, new[] { "c", "1" } })
            {
                view.Items.Add(new ListViewItem(row));
            }
            UCListViewColumnSorter sorter = new UCListViewColumnSorter();
            view.ListViewItemSorter = sorter;
            // Reads the first column of the items in their current order as a comma-separated
            // string.
            Func<string> order = () => string.Join(",", view.Items.Cast<ListViewItem>().Select(i => i.Text));

            sorter.SortColumn = 1;
            sorter.Order = SortOrder.Ascending;
            view.Sort();
            // The column is compared as text: "1" < "10" < "9", so the rows come out c, b, A
            // rather than in the numeric order c, A, b.
            Assert.Equal("c,b,A", order());
            sorter.SortColumn = 0;
            sorter.Order = SortOrder.Descending;
            view.Sort();
            // Descending reverses the first column's text order.
            Assert.Equal("c,b,A", order());
            sorter.Order = SortOrder.Ascending;
            view.Sort();
            Assert.Equal("A,b,c", order());
            sorter.Order = SortOrder.None;
            // With no order set, the comparer reports every pair as equal, here "A" against "c".
            Assert.Equal(0, sorter.Compare(view.Items[0], view.Items[2]));
        }

        [Fact]
        public void DebugPrintWritesTheMessageWithOrWithoutTime()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console.Out is swapped for a StringWriter and restored in finally, so a failing
            // print cannot leave the console redirected.
            Console.SetOut(output);
            try
            {
                DebugHelper.Print("plain", false);
                DebugHelper.Print("stamped");
            }
            finally
            {
                Console.SetOut(console);
            }
            // The split uses the platform newline; each piece keeps a "\r", which shows that Print
            // ends lines with "\r\n" on a platform whose newline is "\n".
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Without the time flag the message appears on its own.
            Assert.Equal("plain\r", lines[0]);
            // The stamped call writes a date and time line before its message; the piece between
            // the two calls is not checked.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\r$", lines[2]);
            Assert.Equal("stamped\r", lines[3]);
        }
    }
}
