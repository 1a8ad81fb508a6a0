/*
 * Stand-in for the rating dialogue plug-in (RateMePlugin), not the plug-in: it says whether a rating
 * may be asked for and lets the host close the dialogue, raising OnCloseDialogue.
 */
using System;

namespace RateMePlugin
{
    public static class RateMeModule
    {
        static bool rated;
        public static event Action<bool> OnCloseDialogue;

        public static bool IsValidEvaluation() => !rated;

        /// <summary>The player closes the dialogue, having rated or not.</summary>
        public static void CloseDialogue(bool hasRated)
        {
            rated |= hasRated;
            OnCloseDialogue?.Invoke(hasRated);
        }
    }
}
