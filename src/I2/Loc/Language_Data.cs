/*
 * Enums for localization: translation origin, language flags as combinable single bits, plural
 * categories and spreadsheet update modes.
 */
namespace I2.Loc
{
    public enum TranslationFlag : byte{Normal=1, AutoTranslated = 2}

    public enum eLanguageDataFlags { DISABLED = 0x01, KEEP_LOADED = 0x02, NOT_LOADED = 0x04 }

	public enum ePluralType {Zero, One, Two, Few, Many, Plural}

    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }
}
