/*
 * Undo entry for a movie object's command text. It keeps the commands from before and after an
 * edit, swaps them on undo and redo, and redraws that object's connections through
 * ShowMOCommandsConnections.
 */
using System;
using BDEditor.Project;

namespace BDEditor.UndoRedo
{
	public class LinkPlayListAction : Action
	{
		private MovieObject curMObj;
		private int curMOBDID;
		private string oldCmds;
		private string newCmds;

		/// <summary>
		/// oldCmds is read from the object here, so the action must be built before Commands is
		/// overwritten.
		/// </summary>
		public LinkPlayListAction(mainForm form, MovieObject movieObject, int MOBDID, string newCommands) : base(form)
		{
			curMObj = movieObject;
			curMOBDID = MOBDID;
			oldCmds = movieObject.Commands;
			newCmds = newCommands;
		}
		
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				curMObj.Commands = oldCmds;
				form.ShowMOCommandsConnections(curMOBDID);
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
				curMObj.Commands = newCmds;
				form.ShowMOCommandsConnections(curMOBDID);
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		public override string GetText()
		{
			return "Modify MovieObject.bdmv";
		}
	}
}
