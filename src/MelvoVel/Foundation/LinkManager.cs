using System;
using UnityEngine;

namespace MelvoVel.Foundation
{
    public sealed class LinkManager
    {
        public LinkManager()
        {

        }

        /// <summary>
        /// The enum value is the list index, so LinkName order must match the configured link list.
        /// </summary>
        public static string GetLink(LinkName name)
        {
            int index = (int)name;

            if (AppConfig.GetLinks().Count > index)
            {
                // Always returns the Android link, even on iOS.
                return AppConfig.GetLinks()[index].androidLink;
            }
            return null;
        }
    }

    [Serializable]
    public class Links
    {
        public string name;
        public string androidLink;
        public string iOSLink;
        public bool expanded;
    }
}
