/*
 * RecordingCommand logs each call into a list the test owns, so the order in which CommandManager
 * and limitedstack call Undo and Redo can be checked. The command tests expect OperationCommand
 * only to record, Undo and Redo to move commands between the two stacks, a new operation to clear
 * the redo stack, and limitedstack to keep at most ten commands and pop null when empty. The scene
 * list tests feed XMLProvider a small vcmxml document and check the points and states it reads,
 * and that overlapping scenes make the whole read null.
 */
using System.Collections.Generic;
using System.Xml;
using EditorDll.EditorCollections;
using EditorDll.EditorUtility;
using Xunit;

namespace Suite.Tests
{
    public class EditorTests
    {
        /// <summary>Records the Undo/Redo calls the command stack makes on it.</summary>
        private class RecordingCommand : ICommand
        {
            /// <summary>
            /// Tells the log entries of different commands apart.
            /// </summary>
            private readonly string m_name;
            /// <summary>
            /// Shared by every command in a test, so the log shows the order of calls across
            /// commands.
            /// </summary>
            private readonly List<string> m_log;

            public RecordingCommand(string name, List<string> log)
            {
                m_name = name;
                m_log = log;
            }

            /// <summary>
            /// Operation logs too, so if OperationCommand called it, an "op" entry would break the
            /// log check below.
            /// </summary>
            public void Operation() { m_log.Add("op " + m_name); }
            public void Redo() { m_log.Add("redo " + m_name); }
            public void Undo() { m_log.Add("undo " + m_name); }
        }

        [Fact]
        public void UndoRedoMovesCommandsBetweenStacksAndANewOperationDropsRedo()
        {
            List<string> log = new List<string>();
            CommandManager manager = new CommandManager();
            manager.OperationCommand(new RecordingCommand("a", log));
            manager.OperationCommand(new RecordingCommand("b", log));

            // With a then b pushed, undo runs on b first, then a; redo then brings back a, leaving
            // a to undo and b to redo.
            manager.UndoCommand();
            manager.UndoCommand();
            manager.RedoCommand();

            // OperationCommand only records: the editor has already done the work.
            Assert.Equal(new[] { "undo b", "undo a", "redo a" }, log);
            Assert.Equal(1, manager.UndoStack.Count);
            Assert.Equal(1, manager.RedoStack.Count);

            // The new command clears the redo stack, so the RedoCommand after it finds nothing and
            // adds no log entry (count stays 3).
            manager.OperationCommand(new RecordingCommand("c", log));
            Assert.Equal(0, manager.RedoStack.Count);
            manager.RedoCommand();
            Assert.Equal(3, log.Count);
        }

        [Fact]
        public void LimitedStackKeepsTheNewestTenAndPopsNullWhenEmpty()
        {
            List<string> log = new List<string>();
            limitedstack stack = new limitedstack();
            // Eleven pushes, named 0 to 10.
            for (int i = 0; i < 11; i++)
            {
                stack.Push(new RecordingCommand(i.ToString(), log));
            }
            // Capped at ten: the oldest, "0", is dropped.
            Assert.Equal(10, stack.Count);

            ICommand cmd;
            // Pop returning null on an empty stack is what ends this loop.
            while ((cmd = stack.Pop()) != null)
            {
                cmd.Undo();
            }
            // Newest first, with "0" absent.
            Assert.Equal(new[] { "undo 10", "undo 9", "undo 8", "undo 7", "undo 6", "undo 5", "undo 4", "undo 3", "undo 2", "undo 1" }, log);
            Assert.Equal(0, stack.Count);
        }

        private static SceneListCollection ReadSceneList(string scenes)
        {
            // The scene list as TJ mode writes it (sceneList > item(sourcePath) > scene(inPoint, outPoint, state)).
            XmlDocument doc = new XmlDocument();
            // The scene list is in the vcm default namespace, so the reader has to match elements
            // in that namespace.
            doc.LoadXml("<?xml version='1.0' encoding='utf-8'?><vcmxml xmlns=\"http://xmlns.sony.net/pelvovan/vcm\">" +
                "<sceneList type=\"movie\" unit=\"frame\"><item sourcePath=\"C:\\video\\clip.mpg\">" + scenes +
                "</item></sceneList></vcmxml>");
            return new XMLProvider().GetSceneListCollection(doc);
        }

        [Fact]
        public void SceneListIsReadWithItsPointsAndKeptStates()
        {
            SceneListCollection lists = ReadSceneList(
                "<scene inPoint=\"0\" outPoint=\"300\" state=\"1\"/><scene inPoint=\"300\" outPoint=\"900\" state=\"0\"/>");

            // unit="frame" is expected to read as 0.
            Assert.Equal(0u, lists[0].Unit);
            FileItem item = lists[0].MyFileItemCollection[0];
            Assert.Equal("C:\\video\\clip.mpg", item.SourcePath);
            Assert.Equal(2, item.MySceneCollection.Count);
            Assert.Equal(300u, item.MySceneCollection[1].InPoint);
            Assert.Equal(900u, item.MySceneCollection[1].OutPoint);
            // state "1" reads as true and "0" as false.
            Assert.True(item.MySceneCollection[0].State);
            Assert.False(item.MySceneCollection[1].State);
        }

        [Fact]
        public void SceneListWithAnOverlappingSceneIsRejected()
        {
            // The second scene starts at 100, inside the first's 0 to 300; in the previous test,
            // 300 to 300 touching ends were accepted.
            Assert.Null(ReadSceneList(
                "<scene inPoint=\"0\" outPoint=\"300\" state=\"1\"/><scene inPoint=\"100\" outPoint=\"900\" state=\"1\"/>"));
        }
    }
}
