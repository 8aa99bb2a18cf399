/*
 * Reads the local text asset once, splitting each line at its first '='; later duplicate keys win.
 */
using UnityEngine;

public partial class L18n
{
	private void InitStringsList()
	{
		if (isStringsInitialized)
			return;
		TextAsset localTexts = GetLocalTexts();
		// A missing asset leaves the flag unset, so the next call tries again.
		if (localTexts == null)
			return;
		foreach (string line in localTexts.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator < 0)
				continue;
			strings[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
		}
		isStringsInitialized = true;
	}
}
