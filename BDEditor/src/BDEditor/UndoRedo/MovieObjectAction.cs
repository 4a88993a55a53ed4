/*
 * Undoable insertion and removal of project items: movie objects, index titles, BD-J object files
 * and jar files. Each base class holds the item plus its position and offers two helpers: one
 * inserts the item through the form and reattaches its panel to the schema panel, the other
 * detaches the panel and deletes the item through the form. Each helper then rebuilds the form's
 * list or tree, and most of them also repaint. The Add subclasses undo with the delete helper and
 * redo with the insert helper, and the Del subclasses do the reverse, so both directions use the
 * same stored position. Every DoUndo and DoRedo turns an exception into a false return.
 */
using BDCommands.SyntaxHighlightingTextBox;
using BDEditor.Project;
using BDEditor.Project.Index;
using BDEditor.Project.Java;
using BDEditor.Project.PlayLists;
using System;
using System.Windows.Forms;

namespace BDEditor.UndoRedo
{
    /// <summary>
    /// Keeps the movie object and the position it occupies in the project, which the helpers use
    /// both for reinsertion and for deletion by index.
    /// </summary>
    public class MovieObjectAction : Action
    {
        MovieObject movieObject;
        int projectIndex;

        /// <summary>
        /// Inserts the object back at projectIndex, re-parents its panel (if it has one) onto the
        /// schema panel and makes it visible, then rebuilds the movie object list and repaints the
        /// schema.
        /// </summary>
        public void AddMovieObject(mainForm form)
        {
            form.InsertMovieObject(movieObject, projectIndex);
            if (movieObject.Panel != null)
            {
                movieObject.Panel.Parent = form.schemaPanel;
                movieObject.Panel.Visible = true;
            }
            form.MOtoList();
            form.schemaPanel.Refresh();
        }

        /// <summary>
        /// Detaches the panel before deleting so it disappears from the schema panel; deletion is
        /// by index, so the object must still sit at projectIndex when this runs.
        /// </summary>
        public void DelMovieObject(mainForm form)
        {
            if (movieObject.Panel != null)
            {
                movieObject.Panel.Parent = null;
            }
            form.DeleteMovieObject(projectIndex);
            form.MOtoList();
            form.schemaPanel.Refresh();
        }

        public MovieObjectAction(mainForm form, MovieObject movieObject, int projectIndex) : base(form)
        {
            this.movieObject = movieObject;
            this.projectIndex = projectIndex;
        }

    }

    /// <summary>
    /// Undo of a deletion reinserts the object at its old position; redo deletes it again.
    /// </summary>
    public class DelMovieObjectAction : MovieObjectAction
    {
        MovieObject movieObject;
        int movieObjectIndex;

        public DelMovieObjectAction(mainForm form, MovieObject movieObject, int projectIndex) : base(form, movieObject, projectIndex)
        {
            this.movieObject = movieObject;
            this.movieObjectIndex = projectIndex;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                AddMovieObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                DelMovieObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Label is string 6033 followed by the stored index, so index 3 gives the suffix "3"; it
        /// is empty when no object was given.
        /// </summary>
        public override string GetText()
        {
            if (movieObject != null)
            {
                return CStrings.Get(6033) + movieObjectIndex.ToString();
            }
            return "";
        }
    }

    /// <summary>
    /// Reverse of DelMovieObjectAction: undo removes the added object and redo inserts it again.
    /// </summary>
    public class AddMovieObjectAction : MovieObjectAction
    {
        MovieObject movieObject;
        int movieObjectIndex;

        public AddMovieObjectAction(mainForm form, MovieObject movieObject, int projectIndex) : base(form, movieObject, projectIndex)
        {
            this.movieObject = movieObject;
            this.movieObjectIndex = projectIndex;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                DelMovieObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                AddMovieObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (movieObject != null)
            {
                return CStrings.Get(6035) + movieObjectIndex.ToString();
            }
            return "";
        }
    }

    /// <summary>
    /// Besides the title and its project position, keeps the title's tree node, that node's parent
    /// and its position among the parent's children, all captured at construction so the node can
    /// be put back where it was.
    /// </summary>
    public class TitleAction : Action
    {
        IndexTitle title;
        int projectIndex;
        TreeNode node;
        TreeNode parentNode;
        int index;

        /// <summary>
        /// Inserts the title at projectIndex and rebuilds the titles tree before putting the saved
        /// node back at its old child position; a node that had no parent is not reinserted here.
        /// </summary>
        public void AddTitle(mainForm form)
        {
            form.InsertTitle(title, projectIndex);
            form.RefreshTitlesTree();
            if (title.Panel != null)
            {
                title.Panel.Parent = form.schemaPanel;
                title.Panel.Visible = true;
            }
            if (parentNode != null)
                parentNode.Nodes.Insert(index, node);
            form.schemaPanel.Refresh();
        }

        public void DelTitle(mainForm form)
        {
            if (title.Panel != null)
            {
                title.Panel.Parent = null;
            }
            // DeleteTitle receives projectIndex + 1, the same number the GetText labels show,
            // whereas InsertTitle receives projectIndex unchanged.
            form.DeleteTitle(projectIndex + 1);
            node.Remove();
            form.RefreshTitlesTree();
            form.schemaPanel.Refresh();
        }

        public TitleAction(mainForm form, IndexTitle title, TreeNode node, int projectIndex) : base(form)
        {
            this.title = title;
            this.projectIndex = projectIndex;
            this.node = node;
            // Parent and index are read now, while the node is still in the tree: for the third
            // child of its parent IndexOf returns 2, and AddTitle later reinserts the node at 2.
            this.parentNode = node.Parent;
            if (parentNode != null)
                index = parentNode.Nodes.IndexOf(node);
            else
                index = node.Index;
        }

    }

    public class AddTitleAction : TitleAction
    {
        IndexTitle title;
        int projectIndex;

        public AddTitleAction(mainForm form, IndexTitle title, TreeNode node, int projectIndex) : base(form, title, node, projectIndex)
        {
            this.title = title;
            this.projectIndex = projectIndex;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                DelTitle(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                AddTitle(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (title != null)
            {
                // The label shows projectIndex + 1, so a title at position 0 is shown as 1.
                return CStrings.Get(6037) + (projectIndex + 1).ToString();
            }
            return "";
        }
    }

    public class DelTitleAction : TitleAction
    {
        IndexTitle title;
        int projectIndex;

        public DelTitleAction(mainForm form, IndexTitle title, TreeNode node, int projectIndex) : base(form, title, node, projectIndex)
        {
            this.title = title;
            this.projectIndex = projectIndex;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                AddTitle(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                DelTitle(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (title != null)
            {
                return CStrings.Get(6039) + (projectIndex + 1).ToString();
            }
            return "";
        }
    }

    /// <summary>
    /// Same pattern for BD-J object files: the list is rebuilt through BDJOtoList and deletion goes
    /// by index through DeleteBDJO.
    /// </summary>
    public class JavaObjectAction : Action
    {
        BDJOFile javaObject;
        int projectIndex;

        public void AddJavaObject(mainForm form)
        {
            form.InsertJavaObject(javaObject, projectIndex);
            if (javaObject.Panel != null)
            {
                javaObject.Panel.Parent = form.schemaPanel;
                javaObject.Panel.Visible = true;
            }
            form.BDJOtoList();
            form.schemaPanel.Refresh();
        }

        public void DelJavaObject(mainForm form)
        {
            if (javaObject.Panel != null)
            {
                javaObject.Panel.Parent = null;
            }
            form.DeleteBDJO(projectIndex);
            form.BDJOtoList();
            form.schemaPanel.Refresh();
        }

        public JavaObjectAction(mainForm form, BDJOFile javaObject, int projectIndex) : base(form)
        {
            this.javaObject = javaObject;
            this.projectIndex = projectIndex;
        }

    }

    /// <summary>
    /// Undo of a deletion reinserts the file; redo deletes it again.
    /// </summary>
    public class DelJavaObjectAction : JavaObjectAction
    {
        BDJOFile javaObject;
        int projectIndex;

        public DelJavaObjectAction(mainForm form, BDJOFile javaObject, int projectIndex) : base(form, javaObject, projectIndex)
        {
            this.javaObject = javaObject;
            this.projectIndex = projectIndex;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                AddJavaObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                DelJavaObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (javaObject != null)
            {
                // This label uses the file name rather than an index.
                return CStrings.Get(6043) + javaObject.FileName;
            }
            return "";
        }
    }

    /// <summary>
    /// Reverse of DelJavaObjectAction: undo removes the added file and redo inserts it again.
    /// </summary>
    public class AddJavaObjectAction : JavaObjectAction
    {
        BDJOFile javaObject;
        int projectIndex;

        public AddJavaObjectAction(mainForm form, BDJOFile javaObject, int projectIndex) : base(form, javaObject, projectIndex)
        {
            this.javaObject = javaObject;
            this.projectIndex = projectIndex;
        }

        protected override bool DoUndo(mainForm form)
        {
            try
            {
                DelJavaObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool DoRedo(mainForm form)
        {
            try
            {
                AddJavaObject(form);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override string GetText()
        {
            if (javaObject != null)
            {
                return CStrings.Get(6045) + javaObject.FileName;
            }
            return "";
        }
    }

    /// <summary>
    /// Insert and delete helpers for jar files, following the movie object pattern, except that
    /// neither helper repaints the schema panel; only the jar list is rebuilt.
    /// </summary>
    public class JarFileAction : Action
    {
        JavaFile jarFile;
        int projectIndex;

        public void AddJarFile(mainForm form)
        {
            form.InsertJar(jarFile, projectIndex);
            if (jarFile.Panel != null)
            {
                jarFile.Panel.Parent = form.schemaPanel;
                jarFile.Panel.Visible = true;
            }
            form.JarToList();
        }

        public void DelJarFile(mainForm form)
        {
            if (jarFile.Panel != null)
            {
                jarFile.Panel.Parent = null;
            }
            form.DeleteJar(projectIndex);
            form.JarToList();
        }

        public JarFileAction(mainForm form, JavaFile jarFile, int projectIndex) : base(form)
        {
            this.jarFile = jarFile;
            this.projectIndex = projectIndex;
        }

    }
}
