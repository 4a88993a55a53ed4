/*
 * Reports whether an element's type is one of four clip kinds (primary audio, secondary audio, PES
 * or IG) that carry a language; every other type yields false.
 */
using System;

namespace BDEditor.Project.Element
{
    public static class ElementChecker
    {
        public static bool HasLanguage(BBElement element)
        {
            if (element.Type == ElementType.ClipPriAudio) { return true; }
            if (element.Type == ElementType.ClipSecAudio) { return true; }
            if (element.Type == ElementType.ClipPES) { return true; }
            if (element.Type == ElementType.ClipIG) { return true; }
            return false;
        }
    }
}
