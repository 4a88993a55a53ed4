namespace BDEditor.UndoRedo
{
    /// <summary>
    /// A step of the undo history: Undo takes its change back, Redo makes it again.
    /// </summary>
    public class Action
    {
        readonly mainForm form;

        public Action(mainForm form)
        {
            this.form = form;
        }

        public bool Undo()
        {
            return DoUndo(form);
        }

        public bool Redo()
        {
            return DoRedo(form);
        }

        protected virtual bool DoUndo(mainForm form)
        {
            return false;
        }

        protected virtual bool DoRedo(mainForm form)
        {
            return false;
        }

        public virtual string GetText()
        {
            return "";
        }
    }
}
