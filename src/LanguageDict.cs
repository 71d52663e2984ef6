/*
 * Serializable pairing of one language with a list of strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LanguageDict
{
    public Language language;
    public List<string> list;
}
