/*
 * Undo entry for a clip stream's cut, offset and duration. The constructor snapshots the stream's
 * current values, and undo or redo applies the old or new set through SetTimes before reopening
 * the clip editor.
 */
using System;
using BDEditor.Project.Clips;

namespace BDEditor.UndoRedo
{
	public class StreamTimeChangeAction : Action
	{
		private long oldCut;
		private long oldOffset;
		private long oldDurationPTS;
		private long newCut;
		private long newOffset;
		private long newDurationPTS;
		private Clip curClip;
		private ClipStream curStream;

		/// <summary>
		/// The old values are read from the stream here, so the action must be built before the new
		/// times are applied.
		/// </summary>
		public StreamTimeChangeAction(mainForm form, ClipStream stream, Clip clip, long newCut, long newOffset, long newDuration) : base(form)
		{
			this.oldCut = stream.Cut;
			this.oldOffset = stream.Offset;
			this.oldDurationPTS = stream.DurationPTS;
			this.curStream = stream;
			this.curClip = clip;

			this.newCut = newCut;
			this.newOffset = newOffset;
			this.newDurationPTS = newDuration;
		}
		
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				form.DisableSetTimeEvent = true;
				// The frame rate is taken from the stream when the undo runs and is not stored
				// with the action.
				this.curStream.SetTimes(this.oldCut, this.oldOffset, this.oldDurationPTS, this.curStream.GetFrameRate());
				form.ShowClipEditor(this.curClip);
				form.DisableSetTimeEvent = false;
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
				form.DisableSetTimeEvent = true;
				this.curStream.SetTimes(this.newCut, this.newOffset, this.newDurationPTS, this.curStream.GetFrameRate());
				form.ShowClipEditor(this.curClip);
				form.DisableSetTimeEvent = false;
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		public override string GetText()
		{
			return "Changing stream time";
		}
	}
}
