// Stands in for the native share-sheet plugin (NativeShare): logs each share it is asked for.
using System;
using UnityEngine;

public static class NativeShare
{
	public static void PostImage(string url, Texture2D image)
	{
		Console.WriteLine("[NativeShare] PostImage " + url + (image == null ? " without image" : " with image " + image.width + "x" + image.height));
	}
}
