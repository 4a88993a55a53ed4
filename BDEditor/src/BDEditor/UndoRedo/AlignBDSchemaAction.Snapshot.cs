namespace BDEditor.UndoRedo
{
    public partial class AlignBDSchemaAction
    {
        /// <summary>
        /// Takes the schema's layout before the change; AddNew takes it after.
        /// </summary>
        public AlignBDSchemaAction(mainForm form) : base(form)
        {
            formRef = form;
            AddNew(form);
            panelInfo = newPanelInfo;
        }
    }
}
