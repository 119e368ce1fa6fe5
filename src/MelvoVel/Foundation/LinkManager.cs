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
#if UNITY_IOS
                return AppConfig.GetLinks()[index].iOSLink;
#else
                return AppConfig.GetLinks()[index].androidLink;
#endif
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
