/*
 * Holds a question with four answer strings, which postProcess gathers in order into answerList so
 * they can be indexed 0 to 3. getTemplate returns the row for a sid from the static manager, or
 * null without logging when the sid is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnswerTemplate : BaseTemplate
{
	public string question;

	public string answer1;

	public string answer2;

	public string answer3;

	public string answer4;

	public List<string> answerList = new List<string>();

	public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

	public override void postProcess()
	{
		this.answerList.Add(this.answer1);
		this.answerList.Add(this.answer2);
		this.answerList.Add(this.answer3);
		this.answerList.Add(this.answer4);
	}

	public static AnswerTemplate getTemplate(int sid)
	{
		if (AnswerTemplate.manager.ContainsKey(sid))
		{
			return (AnswerTemplate)AnswerTemplate.manager[sid];
		}
		return null;
	}
}
