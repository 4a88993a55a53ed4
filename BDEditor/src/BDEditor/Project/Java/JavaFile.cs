/*
 * Java file elements hold a file name and folder; the Java object subtype sets its own position
 * and size from the given box and reports the horizontal room it took.
 */
using BDEditor.Properties;
using System;
using System.CodeDom;
using System.Windows.Forms;
using System.Xml.Schema;
using BDEditor.Project.Element;
using BDEditor.Project.Java;

namespace BDEditor.Project.Java
{
    public class JavaFile : VLElement
    {
        #region ソース ファイル
        public string FileName;
        public string Folder;
        #endregion


        public JavaFile(){}
    }

    public class BDJOFile : JavaFile
    {
        public BDJOFile(){ Type = BDEditor.Project.Element.ElementType.JavaObject; }

        public int Align(BBProject project, int startY, int startX, int width, int height, int distX)
        {
            // An ID of zero means none is assigned yet, so the project supplies one; a nonzero ID
            // is kept.
            if (ID == 0) { ID = project.GetID(); }
            Connections = new VLConnection[0];

            int intrusion = 0;

            Top = startY;
            Left = startX;
            Width = width;
            Height = height;

            // This is the width plus the gap after it; for example, a width of 120 and distX of 20
            // give 140.
            intrusion = width + distX;
            return intrusion;
        }

    }
}
