/*
 * Shows a two-option choice window and sends the player to the title scene for either option; the
 * first option first runs a Lua save-point script and waits for the adventure system to finish.
 * The window is built and hidden in Awake, then activated with its transition in Start. Button
 * presses arrive through the DeviceInputController event subscribed in OnEnable and are ignored
 * once a choice is made, or while the window is not ready or a level load is fading.
 */
namespace Scene.ChapterClear {

using System;
using ForUniLua;
using UnityEngine;
using System.Collections;
using Adventure;

public class ChapterClear : MonoBehaviour
{
    UIChoiceWindows choice_windows;
    Common common;
    AudioSystem audio_system;

    bool confirmed_choice;

    private HauntedLua lua_;
    //========================================================================
    //  Member function.
    //========================================================================
    private bool IsInterrupting
    {
        get
        {
            // choice_windows == false uses Unity's object bool conversion, so a missing or
            // destroyed window counts as interrupting; any one of these conditions blocks input.
            return  this.choice_windows == false||
                    this.choice_windows.GetActive() == false ||
                    this.choice_windows.IsStandBy == false ||
                    this.common.is_level_load_fading       == true;
        }
    }

    /// <summary> Awake </summary>
    void Awake()
    {
        this.Initialize();
    }

    /// <summary> Start </summary>
    void Start()
    {
        // Activating
        this.choice_windows.SetActive(true);
        this.choice_windows.StartTransition();
    }

    /// <summary> OnEnable. </summary>
    void OnEnable()
    {
        DeviceInputController.OnButtonDown += this.OnVitaButtonDown;
    }

    /// <summary> OnDisable. </summary>
    void OnDisable()
    {
        DeviceInputController.OnButtonDown -= this.OnVitaButtonDown;
    }

    /// <summary>
    /// Button down handler.
    /// </summary>
    /// <param name="button_flag">Pressed button.</param>
    void OnVitaButtonDown( VitaButtonInput.ButtonFlag button_flag)
    {
        // confirmed_choice is set by either button and never cleared, so only the first accepted
        // press takes effect.
        if (this.confirmed_choice == true ||
            this.IsInterrupting == true)
        {
            return;
        }

        switch (button_flag)
        {
            // Cross sends confirmation index 1 and Circle sends index 0; these are the indices
            // OnConfirmationCompleted handles in Initialize.
            case VitaButtonInput.ButtonFlag.kCross:     // goto the title. actually
                this.confirmed_choice = true;
                this.audio_system.PlaySystem(AudioSystem.SystemClip.kCancel);
                this.choice_windows.SetActiveConfirmation(1);
                break;

            case VitaButtonInput.ButtonFlag.kCircle:    // confirm.
                this.confirmed_choice = true;
                this.audio_system.PlaySystem(AudioSystem.SystemClip.kDecide);
                this.choice_windows.SetActiveConfirmation(0);
                break;
        }
    }

    /// <summary>
    /// Create choice windows.
    /// </summary>
    void Initialize()
    {
        this.lua_ = HauntedLua.Instance();

        this.audio_system = AudioSystem.Instance();

        this.common = Common.Instance();
        // Both Lua tables are disposed by the using blocks after their strings are read: the
        // message is entry 2 of return_to_title_message, and the buttons use the yes and no
        // entries.
        using (Table table    = lua_.GetTable("Database.StringTable"))
        using (Table text_lua = lua_.GetTable("Database.StringTable.adventure_menu.return_to_title_message"))
        {
            this.choice_windows = UIChoiceWindows.CreateWindow("MainMenu/ChoiceWindows", 
                                                               text_lua.GetString(2),
                                                               table.GetString("yes"), table.GetString("no"));

            if (this.choice_windows)
            {
                // Index 0 saves through WaitSystemSaveForLua before loading the title, index 1
                // loads the title at once, and any other index does nothing.
                this.choice_windows.OnConfirmationCompleted = (UIChoiceWindows windows, int index) =>
                    {
                        if (index == 0)
                        {
                            // yes
                            base.StartCoroutine(this.WaitSystemSaveForLua(() =>
                            {
                                this.common.LoadLevel("title");
                            }));
                        }
                        else if( index == 1 ){
                            this.common.LoadLevel( "title" );
                        }
                    };

                // All alpha
                SpriteHelper.ChangeChildrenAlpha(this.choice_windows.transform, 0.0f);
                // The window starts fully transparent and inactive until Start activates it and
                // begins its transition.
                this.choice_windows.SetActive(false);
            }
        }
    }

    private IEnumerator WaitSystemSaveForLua(Action action)
    {
        // Starts the Lua save script with this object's name, then yields one frame at a time
        // while AdventureSystem reports it is running, and only afterwards invokes the action.
        this.lua_.lua.CallLuaFunction("LoadAdventureScript", "MapObjectSavePoint", this.name, ":system");

        Adventure.AdventureSystem adv_ = Adventure.AdventureSystem.Instance();
        while (adv_.is_running)
        {
            yield return null;
        }

        if (action != null)
        {
            action();
        }
    }

}
}
