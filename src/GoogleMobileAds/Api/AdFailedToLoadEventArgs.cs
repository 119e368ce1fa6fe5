/*
 * EventArgs subclass carrying only one settable Message string.
 */
using UnityEngine;
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public AdFailedToLoadEventArgs() 
		{

		}

		public string Message { set; get; }
	}
}
