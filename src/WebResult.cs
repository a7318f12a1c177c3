using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// The answer of one web service call; OnCompleteEvent fires once it has come.
/// </summary>
public class WebResult
{
	public delegate void CompleteHandler(WebResult result);
	public event CompleteHandler OnCompleteEvent;

	public bool Success { get; private set; }
	public Dictionary<string, object> Data { get; private set; }

	internal WWW mRequest;

	internal void Complete()
	{
		if (string.IsNullOrEmpty(mRequest.error))
		{
			Data = Json.Deserialize(mRequest.text) as Dictionary<string, object>;
		}
		Success = Data != null;
		if (OnCompleteEvent != null)
		{
			OnCompleteEvent(this);
		}
	}
}
