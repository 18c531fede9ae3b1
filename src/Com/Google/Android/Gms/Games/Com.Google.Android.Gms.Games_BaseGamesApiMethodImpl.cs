/*
 * Wraps the Java Games$BaseGamesApiMethodImpl object. It either adopts an existing Java object by
 * raw pointer or creates a new one bound to a GoogleApiClient.
 */
using System;

namespace Com.Google.Android.Gms.Games {

	public class Games_BaseGamesApiMethodImpl<R> : global::Google.Developers.JavaObjWrapper where R : Com.Google.Android.Gms.Common.Api.Result {

		private const string CLASS_NAME = "com/google/android/gms/games/Games$BaseGamesApiMethodImpl";

		public Games_BaseGamesApiMethodImpl (System.IntPtr ptr) : base (ptr)
		{
		}
			
		public  Games_BaseGamesApiMethodImpl (Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1) 
		{
			// The client is passed as the single Java constructor argument.
			CreateInstance (CLASS_NAME, new object[]{ arg_GoogleApiClient_1});
		}


	}
}
