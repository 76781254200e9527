/*
 * Writes build-failure warnings that name the variant, its type and, when one is set, its parent.
 * Each message is a format string with three placeholders, filled with the variant name, the
 * variant type and a parent suffix, in that order.
 */
namespace Bootstrap
{
  using Ace.Logging;
  using Ace.Variants;
  using Strings;

  internal class VariantWarningLogger
  {
    #region Constants

    private const string NoConfigurationMessage = "Unable to locate configuration for Variant: [{0}] of Type: [{1}]{2}";
    private const string NoLifetimeManagerMessage = "Unable to generate lifetime manager for Variant: [{0}] of Type: [{1}]{2}";
    private const string ConfigurationNotReadyMessage = "Unable to load dependencies for Variant: [{0}] of Type: [{1}]{2}";

    private const string ParentNameFormat = " for Parent: [{0}]";

    #endregion

    private readonly ILogger logger;

    public VariantWarningLogger(ILogger logger)
    {
      this.logger = logger;
    }

    public void WarnLocateConfiguration(VariantBuildModel variantBuildModel)
    {
      LogWarning(this.logger, NoConfigurationMessage, variantBuildModel);
    }

    public void WarnLifetimeManager(VariantBuildModel variantBuildModel)
    {
      LogWarning(this.logger, NoLifetimeManagerMessage, variantBuildModel);
    }

    public void WarnDependencies(VariantBuildModel variantBuildModel)
    {
      LogWarning(this.logger, ConfigurationNotReadyMessage, variantBuildModel);
    }

    /// <summary>
    /// The logger category comes from StringTable. The three arguments line up with placeholders
    /// {0}, {1} and {2} in every message constant.
    /// </summary>
    private static void LogWarning(ILogger logger, string message, VariantBuildModel variantBuildModel)
    {
      logger.Warn(message,
                  StringTable.GetLoggerCategory(),
                  variantBuildModel.VariantName,
                  variantBuildModel.VariantType,
                  FormatParentName(variantBuildModel.ParentName)
                 );
    }


    /// <summary>
    /// A null or empty parent gives an empty suffix, so the message ends right after the type.
    /// Parent "P" gives " for Parent: [P]".
    /// </summary>
    private static string FormatParentName(string parentName)
    {
      if (string.IsNullOrEmpty(parentName))
      {
        return string.Empty;
      }

      return string.Format(ParentNameFormat, parentName);
    }
  }
}
