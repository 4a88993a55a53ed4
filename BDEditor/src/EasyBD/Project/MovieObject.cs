/*
 * Holds one movie object's ID, command text and flags; Commands starts empty and Changed starts
 * false.
 */
namespace EasyBD.Project
{
	public class MovieObject : object
	{
		public int ID;
		
		public string Commands   = "";
		
		public bool Changed   = false;
		
		public bool ResumeIntention;
		
		public bool MenuCall;

		public bool TitleSearch;
	}
}
