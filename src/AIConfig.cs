/*
 * These are two serializable config classes with no fields, so each serializes as empty.
 */
using System;

[Serializable]
public class AIConfig
{
}

[Serializable]
public class AIVersusConfig
{
}
