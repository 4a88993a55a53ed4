/*
 * Undo entry for linking an index title to either a movie object or a Java object. It switches
 * between the link captured at construction and the requested link through ChangeUpdateObjectRef.
 */
using System;
using BDEditor.Project.Index;

namespace BDEditor.UndoRedo
{
	public class LinkObjectAction : Action
	{
		private IndexTitle curTitle;
		private int newObjRef;
		private int newSsObjRef;
		private bool newFirstPlay;
		private int oldObjRef;
		private int oldSsObjRef;

		/// <summary>
		/// The title's current link is split by its object type. A movie-object title linked to
		/// object 3 stores the old refs as (3, -1), and any other type stores (-1, 3), where -1
		/// marks the kind that is not used. The action must therefore be built before the title is
		/// changed.
		/// </summary>
		public LinkObjectAction(mainForm form, IndexTitle title, int movieObject, int javaObject, bool firstPlay) : base(form)
		{
			curTitle = title;
			newObjRef = movieObject;
			newSsObjRef = javaObject;
			newFirstPlay = firstPlay;

			if (title.ObjectType == ObjectType.MovieObject)
			{
				oldObjRef = title.Object;
				oldSsObjRef = -1;
			}
			else
			{
				oldObjRef = -1;
				oldSsObjRef = title.Object;
			}
		}
		
		protected override bool DoUndo(mainForm form)
		{
			try
			{
				form.ChangeUpdateObjectRef(oldObjRef, oldSsObjRef, curTitle, newFirstPlay, form.schemaPanel);
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Redo reapplies the requested pair of references.
		/// </summary>
		protected override bool DoRedo(mainForm form)
		{
			try
			{
				form.ChangeUpdateObjectRef(newObjRef, newSsObjRef, curTitle, newFirstPlay, form.schemaPanel);
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		public override string GetText()
		{
			return "Link title to object";
		}
	}
}
