/*
 * Copies a folder tree to a new place and empties a folder tree, both by recursing into
 * subfolders. The rest is an exception hierarchy under MuxException, where two subclasses build
 * mes-file error messages from a file name, a field name and a value.
 */
using System;
using System.IO;

namespace Dorvirel.Utils
{
  public class Utils
  {
    /// <summary>
    /// Uses File.Copy without overwrite, so a file of the same name already at the destination
    /// makes it throw.
    /// </summary>
    public static void CopyFolder(string sourceDirName, string destDirName)
    {
      Directory.CreateDirectory(destDirName);
      string[] files = Directory.GetFiles(sourceDirName);
      foreach (string file in files)
        File.Copy(file, destDirName + Path.DirectorySeparatorChar + Path.GetFileName(file));
      string[] folders = Directory.GetDirectories(sourceDirName);
      // Cutting the source prefix keeps the leading separator, e.g. source C:\a, folder C:\a\b and
      // destination D:\x give D:\x\b.
      foreach (string folder in folders)
        CopyFolder(folder, destDirName + folder.Substring(sourceDirName.Length));
    }
    
    /// <summary>
    /// Empties dirName but leaves it in place; read-only flags are cleared because File.Delete
    /// rejects read-only files, and each subfolder is emptied before the non-recursive
    /// Directory.Delete, which needs an empty folder.
    /// </summary>
    public static void ClearFolder(string dirName)
    {
      string[] files = Directory.GetFiles(dirName);
      FileAttributes attr;
      foreach (string file in files) {
        attr = File.GetAttributes(file);
        if( (attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
          attr &= ~FileAttributes.ReadOnly;
          File.SetAttributes(file, attr);
        }
        File.Delete(file);
      }
      string[] folders = Directory.GetDirectories(dirName);
      foreach (string folder in folders) {
        ClearFolder(folder);
        Directory.Delete(folder);
      }
    }
    
  }

	class MuxException : Exception
	{
		public MuxException(String message) :
			base(message)
		{ }
	}
	class MuiException : MuxException
	{
		public MuiException(String message) :
			base(message)
		{ }
	}
	class XuiException : MuxException
	{
		public XuiException(String message) :
			base(message)
		{ }
	}
	class MomException : MuxException
	{
		public MomException(String message) :
			base(message)
		{ }
	}
	class VesException : MuxException
	{
		public VesException(String message) :
			base(message)
		{ }
	}
	class EMesNameNotExist : VesException 
	{
		public EMesNameNotExist(String fileName, String name) :
			base(String.Format("Error in mes file \"{0}\". Field with name \"{1}\" not exist.", fileName, name))	
		{ }
	}
	class EMesValueIncorrect : VesException 
	{
		public EMesValueIncorrect(String fileName, String name, String value) :
			base(String.Format("Error in mes file \"{0}\". Incorrect value \"{2}\" of field \"{1}\".", fileName, name, value))	
		{ }
	}
}
