/*
 * Enumerates editor element kinds with explicit, gap-free values 0 to 30; Void is 0, so an
 * ElementType field that is never assigned holds Void.
 */
using System;

namespace BDEditor.Project.Element
{
	public enum ElementType
	{
		Void = 0,
		VideoMuxed = 1,
		VideoIndep = 2,
		AudioPriMuxed = 3,
		AudioPriIndep = 4,
		PESMuxed = 5,
		PESIndep = 6,
		IGMuxed = 7,
		IGIndep = 8,
		Clip = 9,
		ClipVideo = 10,
		ClipPriAudio = 11,
		ClipIG = 12,
		ClipPES = 13,
		PlayList = 14,
		UserOP = 15,
		PlayItem = 16,
		SubPath = 17,
		SubPlayItem = 18,
		TimeMark = 19,
		SubPlayItemSubClip = 20,
		ClipSecVideo = 21,
		ClipSecAudio = 22,
		STNTable = 23,
		STNStream = 24,
		TitlesIndex = 25,
		Title = 26,
		Folder = 27,
		VisualTitle = 28,
		MovieObject = 29,
		JavaObject = 30
	}
}
