/*
 * Lets a string id be localized with Localize(), optionally with format arguments, by forwarding
 * to LocalizationManager.Instance.GetText.
 */
using EVDAFEN;
using System;

namespace EVDAFEN
{
    public static class LocalizationExtensions
    {
        public static string Localize(this string pStringId)
        {
            return LocalizationManager.Instance.GetText(pStringId);
        }

        public static string Localize(this string pStringId, params Object[] pArgs)
        {
            return LocalizationManager.Instance.GetText(pStringId, pArgs);
        }
    }
}
