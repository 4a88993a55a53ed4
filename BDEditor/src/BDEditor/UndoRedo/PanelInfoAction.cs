namespace BDEditor.UndoRedo
{
    /// <summary>
    /// Left, Top, Width and Height hold one set of bounds and the base fields hold a second set, so
    /// an action can move an element between the two.
    /// </summary>
    public struct PanelInfoAction
    {
        /// <summary>
        /// The ID of the element the action is applied to.
        /// </summary>
        public int ID; //Элемента на который будут выполняться действия
        public string Name; // имя элемента
        public BDEditor.Project.VLElement BaseElement; //сам объект
        public int Left; //координаты
        public int Top;
        public int Width;
        public int Height;

        public int baseLeft; //координаты
        public int baseTop;
        public int baseWidth;
        public int baseHeight;

    }
}
