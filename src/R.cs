/*
 * Holds static references to audio clips and materials loaded from Resources, so other code can
 * use them by field instead of by path. InitAll sets isInited, calls InitAudio to fill every clip
 * in Audio, and then loads the three materials; until it runs, all these fields stay null. Each
 * clip comes from a fixed path under Resources, grouped by subfolder: top-level Audio, Bank, Music
 * and VFXSounds.
 */
using UnityEngine;

public static class R
{
    /// <summary>
    /// Clip fields stay null until InitAudio assigns them. A clip whose asset is missing at its
    /// path also stays null, because Resources.Load returns null rather than throwing.
    /// </summary>
    public static class Audio
    {
        public static AudioClip Complete;
        public static AudioClip Deadray;
        public static AudioClip DeathPunch;
        public static AudioClip DeathSound;
        public static AudioClip DeathSoundEnd;
        public static AudioClip DestroySmileCompletly;
        public static AudioClip endMusicForRealNotSteal;
        public static AudioClip EndSpeak;
        public static AudioClip EndSpeakNormal;
        public static AudioClip GhostWrite;
        public static AudioClip InDialogueLoop;
        public static AudioClip MouseClicked;
        public static AudioClip MouseInButton;
        public static AudioClip PanelIn;
        public static AudioClip PanelOut;
        public static AudioClip PunchEnd;
        public static AudioClip PunchSound;
        public static AudioClip RealSpeak;
        public static AudioClip StarSound;
        public static AudioClip WinMouthLaught;
        public static AudioClip Clic05;
        public static AudioClip click;
        public static AudioClip click_2;
        public static AudioClip load;
        public static AudioClip misc_menu;
        public static AudioClip misc_menu_2;
        public static AudioClip misc_menu_4;
        public static AudioClip misc_sound;
        public static AudioClip negative;
        public static AudioClip negative_2;
        public static AudioClip part;
        public static AudioClip positive;
        public static AudioClip save;
        public static AudioClip sharp_echo;
        public static AudioClip Upper01;
        public static AudioClip Wrong_Error;
        public static AudioClip AfterEnd;
        public static AudioClip CoreMusic;
        public static AudioClip MainMusic;
        public static AudioClip MainMusicFace;
        public static AudioClip MetaMusic;
        public static AudioClip MetaMusicInteresting;
        public static AudioClip ElectroSound;
    }

    /// <summary>
    /// Raised by InitAll. R itself never reads it, so it is up to callers to check it if they want
    /// to avoid loading twice.
    /// </summary>
    public static bool isInited = false;
    public static Material materialGameObjectLit;
    public static Material materialUILit;
    public static Material materialFade;

    /// <summary>
    /// Loads each Audio clip with one Resources.Load call per field. The last segment of each path
    /// matches the field name, except for Wrong_Error.
    /// </summary>
    public static void InitAudio()
    {
        Audio.Complete = Resources.Load<AudioClip>("Audio/Complete");
        Audio.Deadray = Resources.Load<AudioClip>("Audio/Deadray");
        Audio.DeathPunch = Resources.Load<AudioClip>("Audio/DeathPunch");
        Audio.DeathSound = Resources.Load<AudioClip>("Audio/DeathSound");
        Audio.DeathSoundEnd = Resources.Load<AudioClip>("Audio/DeathSoundEnd");
        Audio.DestroySmileCompletly = Resources.Load<AudioClip>("Audio/DestroySmileCompletly");
        Audio.endMusicForRealNotSteal = Resources.Load<AudioClip>("Audio/endMusicForRealNotSteal");
        Audio.EndSpeak = Resources.Load<AudioClip>("Audio/EndSpeak");
        Audio.EndSpeakNormal = Resources.Load<AudioClip>("Audio/EndSpeakNormal");
        Audio.GhostWrite = Resources.Load<AudioClip>("Audio/GhostWrite");
        Audio.InDialogueLoop = Resources.Load<AudioClip>("Audio/InDialogueLoop");
        Audio.MouseClicked = Resources.Load<AudioClip>("Audio/MouseClicked");
        Audio.MouseInButton = Resources.Load<AudioClip>("Audio/MouseInButton");
        Audio.PanelIn = Resources.Load<AudioClip>("Audio/PanelIn");
        Audio.PanelOut = Resources.Load<AudioClip>("Audio/PanelOut");
        Audio.PunchEnd = Resources.Load<AudioClip>("Audio/PunchEnd");
        Audio.PunchSound = Resources.Load<AudioClip>("Audio/PunchSound");
        Audio.RealSpeak = Resources.Load<AudioClip>("Audio/RealSpeak");
        Audio.StarSound = Resources.Load<AudioClip>("Audio/StarSound");
        Audio.WinMouthLaught = Resources.Load<AudioClip>("Audio/WinMouthLaught");
        // From here on the clips come from the Bank subfolder, whose asset names keep the
        // lowercase and underscores that the fields use.
        Audio.Clic05 = Resources.Load<AudioClip>("Audio/Bank/Clic05");
        Audio.click = Resources.Load<AudioClip>("Audio/Bank/click");
        Audio.click_2 = Resources.Load<AudioClip>("Audio/Bank/click_2");
        Audio.load = Resources.Load<AudioClip>("Audio/Bank/load");
        Audio.misc_menu = Resources.Load<AudioClip>("Audio/Bank/misc_menu");
        Audio.misc_menu_2 = Resources.Load<AudioClip>("Audio/Bank/misc_menu_2");
        Audio.misc_menu_4 = Resources.Load<AudioClip>("Audio/Bank/misc_menu_4");
        Audio.misc_sound = Resources.Load<AudioClip>("Audio/Bank/misc_sound");
        Audio.negative = Resources.Load<AudioClip>("Audio/Bank/negative");
        Audio.negative_2 = Resources.Load<AudioClip>("Audio/Bank/negative_2");
        Audio.part = Resources.Load<AudioClip>("Audio/Bank/part");
        Audio.positive = Resources.Load<AudioClip>("Audio/Bank/positive");
        Audio.save = Resources.Load<AudioClip>("Audio/Bank/save");
        Audio.sharp_echo = Resources.Load<AudioClip>("Audio/Bank/sharp_echo");
        Audio.Upper01 = Resources.Load<AudioClip>("Audio/Bank/Upper01");
        // The asset name, Wrong Error, contains a space, which a field name cannot hold, so the
        // field uses an underscore instead.
        Audio.Wrong_Error = Resources.Load<AudioClip>("Audio/Bank/Wrong Error");
        // Music tracks are loaded from their own Music subfolder under Audio.
        Audio.AfterEnd = Resources.Load<AudioClip>("Audio/Music/AfterEnd");
        Audio.CoreMusic = Resources.Load<AudioClip>("Audio/Music/CoreMusic");
        Audio.MainMusic = Resources.Load<AudioClip>("Audio/Music/MainMusic");
        Audio.MainMusicFace = Resources.Load<AudioClip>("Audio/Music/MainMusicFace");
        Audio.MetaMusic = Resources.Load<AudioClip>("Audio/Music/MetaMusic");
        Audio.MetaMusicInteresting = Resources.Load<AudioClip>("Audio/Music/MetaMusicInteresting");
        // ElectroSound lives in VFXSounds. VFXCreator plays it, so this must be loaded before any
        // electro zap effect is created.
        Audio.ElectroSound = Resources.Load<AudioClip>("Audio/VFXSounds/ElectroSound");
    }

    /// <summary>
    /// Entry point that loads both audio and materials. It does not check isInited, so a second
    /// call reloads and reassigns every field.
    /// </summary>
    public static void InitAll()
    {
        isInited = true;

        InitAudio();
        // The materials are set only here and not in InitAudio, so code that calls InitAudio alone
        // still sees them as null.
        materialGameObjectLit = Resources.Load<Material>("BuildMaterials/MaterialGameObjectLit");
        materialUILit = Resources.Load<Material>("BuildMaterials/MaterialUILit");
        materialFade = Resources.Load<Material>("BuildMaterials/MaterialFade");
    }
}
