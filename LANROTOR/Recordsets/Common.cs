using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

using RENVATRA;
using LANROTOR.Recordsets;


namespace LANROTOR.Recordsets
{
    /// <summary>
    /// Collate/cohere/correlate: Or (Any) finds what has any of the words, And (All) what has all.
    /// </summary>
    public enum IndexCombineMode { Any, All, Or = Any, And = All }
    #region Lectionary

    /// <summary>
    /// Where an element's content comes from. Rite marks the title of a rite inserted without its
    /// elements. The other names callers use are those of the same sources: Liturgy and RiteAction
    /// the static text, Hymnody and UserSupplied the hymn, PlaceHolder the text the user writes,
    /// Readings, Lectionary and LessonTheme what the lectionary supplies.
    /// </summary>
    public enum ContentSource { Static, Hymn, UserWritten, LectionarySupplied, None, Collect, Rite,
        Liturgy = Static, RiteAction = Static, Hymnody = Hymn, UserSupplied = Hymn, PlaceHolder = UserWritten,
        Readings = LectionarySupplied, Lectionary = LectionarySupplied, LessonTheme = LectionarySupplied }


    public enum LetterCase { Normal, Upper, Lower };

    /// <summary>
    /// Different title formats that can be adopted for the title of the subcaption for text files
    /// </summary>
    public enum SubcaptionType { None, Content, Times, Scripture, Custom, ServiceTime = Times }

    /// <summary>
    /// Music is 6, the union of Tune (2) and Setting (4). HasFlag(CreditType.Music) is true only
    /// when both bits are set, and HasFlag(Unknown) is always true because Unknown is 0.
    /// TextRENVATRA and MusicSettingRENVATRA are other names of Text and Setting. They are
    /// declared before them because ToString, which names credits to the user, gives for a value
    /// with two names the one declared last (Mono, flags enum).
    /// </summary>
    [FlagsAttribute]
    public enum CreditType { Unknown = 0, TextRENVATRA = Text, Text = 0x1, Tune = 0x2, MusicSettingRENVATRA = Setting, Setting = 0x4, Music = 6 }

    /// <summary>
    /// These values run 0 to 7 without the Flags attribute, so they must not be combined bitwise:
    /// TextOnly | MelodyPreferred gives 3, which reads as MelodyOnly.
    /// </summary>
    public enum TextMusic
    {
        TitleOnly = 0x00,
        TextOnly = 0x01,
        MelodyPreferred = 0x02,
        MelodyOnly = 0x03,
        SettingPreferred = 0x04,
        SettingOnly = 0x05,
        Indeterminate = 0x06,
        Null = 0x07,
        // The names callers also use: the title, the text, the text with the melody (Both, "text
        // and melody"), the melody alone, the setting with text or alone, any (All), unset.
        Title = TitleOnly,
        Text = TextOnly,
        Melody = MelodyPreferred,
        Both = MelodyPreferred,
        Music = MelodyOnly,
        MusicOnly = MelodyOnly,
        SettingTextOnly = SettingPreferred,
        SettingPlusMusic = SettingOnly,
        All = Indeterminate,
        Uset = Null
    };

    /// <summary>
    /// The kind of holiday, or season, based on the Romanization of the Calendar
    /// </summary>
    public enum HolidayType { Seasonal, Festival, Occasion, Secular, Holiday = Seasonal }

    public enum SuggestionType { HymnOfTheDay, OtherHymnForDay, OtherSuggested, UserSuggested, ForTheReadings = OtherHymnForDay, Suggested = OtherSuggested };

    

    public enum LectionaryFieldObselete
    {
        Gospel, Epistle, Old_Testament, Collect, Psalm, Proper_Preface, Gradual, Verse, Introit, All_Readings,
        None
    }
    #endregion
}

namespace LANROTOR
{
    public enum UpdateType { Insert, Delete, Update, AddColumn }

    public enum UploadMode{Normal, Repair, Recreate}
}
