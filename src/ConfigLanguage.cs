/*
 * An empty serializable component definition that declares no fields.
 */
using System;

[Serializable]
public class ConfigLanguage : EntityComponentDefinition
{
}
