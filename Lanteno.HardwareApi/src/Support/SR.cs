namespace Support
{
    /// <summary>
    /// The messages of this assembly's exceptions, by resource name. No resource file of them is in
    /// the tree, so each message is its resource name.
    /// </summary>
    internal static class SR
    {
        internal static string ProcessingDiagramBlockMemberNonExist { get { return GetString("ProcessingDiagramBlockMemberNonExist"); } }
        internal static string ProcessingDiagramTriedToAddExistingBlock { get { return GetString("ProcessingDiagramTriedToAddExistingBlock"); } }
        internal static string ProcessingDiagramTriedToRemoveNonUserRemovableBlock { get { return GetString("ProcessingDiagramTriedToRemoveNonUserRemovableBlock"); } }
        internal static string ManagerIsInReadOnlyModeBecauseDiagramIsInitialized { get { return GetString("ManagerIsInReadOnlyModeBecauseDiagramIsInitialized"); } }
        internal static string SourceBlockCannotBeInstantiatedWithNullChannels { get { return GetString("SourceBlockCannotBeInstantiatedWithNullChannels"); } }
        internal static string TriedToCloneNonCloneableValueCollection { get { return GetString("TriedToCloneNonCloneableValueCollection"); } }

        private static string GetString(string name)
        {
            return Localizer.Localize(name);
        }
    }

    /// <summary>
    /// Builds the messages of argument errors, by the same rule as <see cref="SR"/>.
    /// </summary>
    internal static class ExceptionMessages
    {
        internal static string InvalidSourceConnectionPoint()
        {
            return Localizer.Localize("InvalidSourceConnectionPoint");
        }
    }
}
