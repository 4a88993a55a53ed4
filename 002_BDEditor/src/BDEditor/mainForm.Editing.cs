using System;
using System.Windows.Forms;

namespace BDEditor
{
    public partial class mainForm
    {
        public void toolStripButton28_Click_1(object sender, EventArgs e, Panel schema)
        {
            // Waits for its job: A toolbar step of the schema (issue 10).
        }

        public void toolStripButton27_Click_1(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton37_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton38_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton39_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton40_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton41_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton42_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton43_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton44_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton45_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton46_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton47_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton48_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton49_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton50_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton51_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton52_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton53_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton54_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton55_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton56_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton57_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton58_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton59_Click(object sender, EventArgs e)
        {
            // Waits for its job: A toolbar step (issue 10).
        }

        public void toolStripButton26_Click(object sender, bool flag)
        {
            // Waits for its job: A toolbar step that takes a flag (issue 10).
        }
    }
}
