using System.Collections.Generic;
using System.Windows.Forms;
using BDEditor.Project.Clips;

namespace BDEditor.UndoRedo
{
    /// <summary>
    /// A change of a clip's streams. The step keeps the streams the clip has when it is made, so
    /// it is made before the change; each Restore swaps the clip's streams with the kept ones and
    /// shows them in the clip's node.
    /// </summary>
    public class ClipAssetAction : Action
    {
        readonly Clip clip;
        readonly TreeNode node;
        List<ClipStream> streams;

        protected string Text = "";

        public ClipAssetAction(mainForm form, Clip clip, TreeNode node) : base(form)
        {
            this.clip = clip;
            this.node = node;
            streams = new List<ClipStream>(clip.Streams);
        }

        protected void Restore(mainForm form)
        {
            List<ClipStream> current = clip.Streams;
            clip.Streams = streams;
            streams = current;
            form.ClipToNode(clip, node);
        }
    }
}
