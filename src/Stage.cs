using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using UnityEngine;

public class Stage : MonoBehaviour
{
	public MonsterDataModel[] round1;
	public MonsterDataModel[] round2;
	public MonsterDataModel[] round3;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public int getRoundCount()
	{
		// A non-empty round 3 counts as 3 rounds even if round 2 is empty. All three arrays must
		// be non-null.
		if (round3.Length == 0)
		{
			if (round2.Length == 0)
			{
				return 1;
			}
			return 2;
		}
		return 3;
	}
}
