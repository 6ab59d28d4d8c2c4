/*
 * Keeps named integer stats in a dictionary, merging each new value into any stored one by a
 * chosen rule. The stats can be read back as debug text, and ClearStats replaces the whole
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkStatTracker
{
	public static char delimiter = ';';
	public static char valuePairDelimiter = ':';

	//Stats should just be a string in the form of:
	// "name of stat":"value";

	public enum OverwriteCondition
	{
		AddToExisting,
		OverwriteIfHigher,
		OverwriteIfLower,
		AlwaysOverwrite
	}
		 
	
	Dictionary<string, int> stats = new Dictionary<string, int>();

	public void ClearStats()
	{
		stats = new Dictionary<string, int>();
	}
	
	public void TrackStat(string statName, int stat, OverwriteCondition condition)
	{
		// A name not yet tracked counts as 0, so on a new name OverwriteIfHigher with -5 stores 0,
		// and OverwriteIfLower with 7 stores 0.
		int _currentStat = 0;
		int _overwrittenStat = stat;

		if(stats.ContainsKey(statName))
		{
			_currentStat = stats[statName];
		}

		switch (condition)
		{
		case OverwriteCondition.AddToExisting:
			_overwrittenStat = _currentStat + stat;
			break;
		case OverwriteCondition.OverwriteIfHigher:
			if(stat > _currentStat)
				_overwrittenStat = stat;
			else
				_overwrittenStat = _currentStat;
			break;
		case OverwriteCondition.OverwriteIfLower:
			if(stat < _currentStat)
				_overwrittenStat = stat;
			else
				_overwrittenStat = _currentStat;
			break;
		case OverwriteCondition.AlwaysOverwrite:
			_overwrittenStat = stat;
			break;
		}

		stats[statName] = _overwrittenStat;
	}

	public string DEBUG_GetStats()
	{
		string _returnedString = "";
		foreach(KeyValuePair<string,int> _statEntry in stats)
		{
			// Each entry becomes name, colon, value, semicolon, so a stat "kills" of 3 adds
			// "kills:3;".
			_returnedString += _statEntry.Key + valuePairDelimiter + _statEntry.Value + delimiter;
		}

		return _returnedString;
	}
}
