// A plain stand-in for Prime31's EtceteraAndroid plug-in (the phone's web view and dialogs, a
// device): it prints what the phone would show. It is not the plug-in.
using System;

public static class EtceteraAndroid {

	public static void showWebView(string url){

		Console.WriteLine("EtceteraAndroid: web view opens " + url);
	}

	public static void showProgressDialog(string title, string message){

		Console.WriteLine("EtceteraAndroid: progress dialog \"" + title + "\" \"" + message + "\"");
	}
}
