namespace Components.GOOSE.Model
{
    /// <summary>
    /// Element and attribute names under an IED.
    /// </summary>
    public enum IEDTags
    {
        LDevice,
        P,
        inst,
        lnClass,
        type
    }

    /// <summary>
    /// Element and attribute names under DataTypeTemplates.
    /// </summary>
    public enum DataObjectTemplateTags
    {
        DA,
        DAType,
        DOType,
        bType,
        fc,
        id,
        name,
        type
    }
}
