/*
 * Holds seven static Elegant.Ui Command instances, named for adding files or a folder, start,
 * stop, removing the selection and moving down or up. Each is created once when the class
 * initializes and is shared by all references.
 */
using Elegant.Ui;

namespace TeltaDex
{
    public sealed class ApplicationCommands
    {
        public static readonly Command AddFiles = new Command("AddFiles");
        public static readonly Command AddFolder = new Command("AddFolder");
        public static readonly Command Start = new Command("Start");
        public static readonly Command Stop = new Command("Stop");
        public static readonly Command RemoveSelection = new Command("RemoveSelection");
        public static readonly Command MoveDown = new Command("MoveDown");
        public static readonly Command MoveUp = new Command("MoveUp");
    }
}
