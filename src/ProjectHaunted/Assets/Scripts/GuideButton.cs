/*
 * Shows on-screen button prompts whose tk2dSprite images switch to an "on" sprite for wait_time_
 * when the matching VitaButtonInput button is pressed. There are two separate paths. guide_param_
 * entries, run while is_running_ is set, flash their sprite and send a message to a target object.
 * buttonGroup entries answer only while their group IsRunning and the static IsEnable and
 * isUseSystemAction are set; each press flashes the sprite, moves to its next sprite-name pair and
 * then calls the callback registered under the sprite's instance ID. Start lays the buttons out
 * right to left from pos_x_ before building automatic sprite names.
 */
using Scene.BonusMenu;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuideButton : MonoBehaviour
{
    [Serializable]
    private class ButtonProperty
    {
        [Serializable]
        public class SpriteName
        {
            [SerializeField]
            private string onName;

            [SerializeField]
            private string normalName;

            public string OnName
            {
                get
                {
                    return this.onName;
                }
                set
                {
                    this.onName = value;
                }
            }

            public string NormalName
            {
                get
                {
                    return this.normalName;
                }
                set
                {
                    this.normalName = value;
                }
            }
        }

        [SerializeField]
        private tk2dSprite button;

        [SerializeField]
        private VitaButtonInput.ButtonFlag vitaButtonFlag;

        [SerializeField]
        private bool allowAutoSetSpriteName;

        [SerializeField]
        private ButtonProperty.SpriteName[] spriteNames;

        private int selectedSpriteNameIndex;

        public tk2dSprite ButtonSprite
        {
            get
            {
                return this.button;
            }
        }

        public VitaButtonInput.ButtonFlag VitaButtonFlag
        {
            get
            {
                return this.vitaButtonFlag;
            }
        }

        public bool AllowAutoSetSpriteName
        {
			get
			{
				return this.allowAutoSetSpriteName;
			}
        }

        public ButtonProperty.SpriteName[] SpriteNames
        {
            get
            {
                return this.spriteNames;
            }
            set
            {
                this.spriteNames = value;
            }
        }

        public int SelectedSpriteNameIndex
        {
            get
            {
                return this.selectedSpriteNameIndex;
            }
            set
            {
                if (value == this.SpriteNames.Length)
                {
                    this.selectedSpriteNameIndex = 0;
                    return;
                }
                this.selectedSpriteNameIndex = value;
            }
        }

        public void SetOn()
        {
            this.button.SetSprite(this.spriteNames[this.selectedSpriteNameIndex].OnName);
        }

        public void SetNormal()
        {
            this.button.SetSprite(this.spriteNames[this.selectedSpriteNameIndex].NormalName);
        }
    }

    [Serializable]
    private class ButtonGroup
    {
        [SerializeField]
        private string groupName;

        [SerializeField]
        private bool isRunning;

        [SerializeField]
        private GuideButton.ButtonProperty[] buttonProperty;

        [SerializeField]
        private bool allowAdjustButtonPosition = true;

        public string GroupName
        {
            get
            {
                return this.groupName;
            }
            set
            {
                this.groupName = value;
            }
        }

        public bool IsRunning
        {
            get
            {
                return this.isRunning;
            }
            set
            {
                this.isRunning = value;
            }
        }

        public bool AllowAdjustButtonPosition
        {
            get
            {
                return this.allowAdjustButtonPosition;
            }
            set
            {
                this.allowAdjustButtonPosition = value;
            }
        }

        public GuideButton.ButtonProperty[] ButtonProperty
        {
            get
            {
                return this.buttonProperty;
            }
            set
            {
                this.buttonProperty = value;
            }
        }
    }

    [Serializable]
    private class GuideParam
    {
        [SerializeField]
        private tk2dSprite sprite_;

        [SerializeField]
        private VitaButtonInput.ButtonFlag button_flag_;

        [SerializeField]
        private VitaButtonInput.ButtonFlag button_flag2_;

        [SerializeField]
        private string normal_name_;

        [SerializeField]
        private string on_name_;

        [SerializeField]
        private GameObject complete_target_;

        [SerializeField]
        private string complete_method_;

        public tk2dSprite Sprite
        {
            get
            {
                return this.sprite_;
            }
        }

        public VitaButtonInput.ButtonFlag ButtonFlag
        {
            get
            {
                return this.button_flag_ | this.button_flag2_;
            }
        }

        public void SetNormalSprite()
        {
            if (this.sprite_)
            {
                this.sprite_.spriteId = this.sprite_.GetSpriteIdByName(this.normal_name_);
            }
        }

        public void SetOnSprite()
        {
            if (this.sprite_)
            {
                this.sprite_.spriteId = this.sprite_.GetSpriteIdByName(this.on_name_);
            }
        }

        public void Complete()
        {
            if (this.complete_target_)
            {
                this.complete_target_.SendMessage(this.complete_method_);
            }
        }
    }

    [SerializeField]
    private GuideButton.ButtonGroup[] buttonGroup;

    [SerializeField]
    private bool allowAdjustButtonPosition = true;

    [SerializeField]
    private bool is_running_ = true;

    /// <summary>
    /// Running x cursor for the layout, reduced by each button placed. AdjustButtonPos leaves it
    /// where its last button ended, and OnStart's groups start from that value.
    /// </summary>
    private float pos_x_ = 480f;

    private float start_x_ = 40f;

    private float space_x_ = 10f;

    private float pos_y_ = -240f;

    /// <summary>
    /// Set only through SetInstance; Instance returns null until then.
    /// </summary>
    private static GuideButton guideButton;

    /// <summary>
    /// Seconds a sprite stays "on", and the minimum gap between IncreaseSelectedSpriteNameIndex
    /// calls.
    /// </summary>
    private float wait_time_ = 0.1f;

    [SerializeField]
    private bool isUseSystemAction;

    /// <summary>
    /// Callbacks keyed by sprite instance ID, run by StartAction after the flash.
    /// </summary>
    private Dictionary<int, Action> actionList;

    /// <summary>
    /// True while a StartAction coroutine is running, which blocks group presses so only one group
    /// action runs at a time.
    /// </summary>
    private bool isRunning;

    /// <summary>
    /// Set by WaitInc for wait_time_ so repeated calls within that time are ignored.
    /// </summary>
    private bool waiting;

    /// <summary>
    /// The getter is private, so only this class reads it. It starts false, which keeps group
    /// actions and StartShine off until something sets it.
    /// </summary>
    public static bool IsEnable
    {
        private get;
        set;
    }

    [SerializeField]
    private GuideButton.GuideParam[] guide_param_;

        /// <summary>
        /// Builds "name_on" and "name" pairs for auto-named buttons, then lays out each adjusted
        /// group right to left. For each button, subtracting bounds.max.x puts its right edge on
        /// the cursor; adding bounds.min.x and subtracting the gap moves the cursor past its left
        /// edge. With cursor 440 and bounds -20..30, the button sits at 410 and spans 390..440, and
        /// the cursor becomes 380. Restoring x after each group lays every group out from the same
        /// starting x.
        /// </summary>
        private void OnStart()
        {
            this.actionList = new Dictionary<int, Action>();
            ButtonProperty[] autoNamedProperties = (from b in this.buttonGroup.SelectMany((ButtonGroup b) => b.ButtonProperty)
                                                    where b.AllowAutoSetSpriteName
                                                    select b).ToArray<ButtonProperty>();
            for (int i = 0; i < autoNamedProperties.Length; i++)
            {
                ButtonProperty property = autoNamedProperties[i];
                property.SpriteNames = new ButtonProperty.SpriteName[1];
                property.SpriteNames[0] = new ButtonProperty.SpriteName();
                property.SpriteNames[0].OnName = property.ButtonSprite.GetCurrentSpriteDef().name + "_on";
                property.SpriteNames[0].NormalName = property.ButtonSprite.GetCurrentSpriteDef().name;
            }
            float x = this.pos_x_;
            ButtonGroup[] adjustedGroups = (from b in this.buttonGroup
                                            where b.AllowAdjustButtonPosition
                                            select b).ToArray<ButtonGroup>();
            for (int i = 0; i < adjustedGroups.Length; i++)
            {
                ButtonGroup group = adjustedGroups[i];
                for (int k = group.ButtonProperty.Length - 1; k >= 0; k--)
                {
                    this.pos_x_ -= group.ButtonProperty[k].ButtonSprite.GetBounds().max.x;
                    ExtensionManager.LocalPositionX(group.ButtonProperty[k].ButtonSprite.transform, this.pos_x_);
                    ExtensionManager.LocalPositionY(group.ButtonProperty[k].ButtonSprite.transform, this.pos_y_);
                    this.pos_x_ += group.ButtonProperty[k].ButtonSprite.GetBounds().min.x;
                    this.pos_x_ -= this.space_x_;
                }
                this.pos_x_ = x;
            }
        }

    private void OnUpdate()
    {
        if (GuideButton.IsEnable && this.isUseSystemAction && !this.isRunning)
        {
            this.UpdateAction();
        }
    }

    /// <summary>
    /// Collects the buttons of the running groups and starts StartAction for a pressed button that
    /// has sprite names. The !isRunning check keeps a second press in the same frame from starting
    /// another action.
    /// </summary>
    private void UpdateAction()
    {
        VitaButtonInput vitaButtonInput = VitaButtonInput.Instance();
        ButtonProperty[] runningProperties = (from b in this.buttonGroup.Where((ButtonGroup b) => b.IsRunning).SelectMany((ButtonGroup b) => b.ButtonProperty)
                                              select b).ToArray<ButtonProperty>();
        for (int i = 0; i < runningProperties.Length; i++)
        {
            ButtonProperty buttonProperty = runningProperties[i];
            if (vitaButtonInput.IsButtonDown(buttonProperty.VitaButtonFlag) && !this.isRunning)
            {
                if (buttonProperty.SpriteNames.Length != 0)
                {
                    this.isRunning = true;
                    base.StartCoroutine(this.StartAction(buttonProperty, buttonProperty.ButtonSprite.GetInstanceID()));
                }
            }
        }
    }

    /// <summary>
    /// The callback runs after the sprite is restored and the index advanced, so the next press
    /// shows the next pair.
    /// </summary>
    private IEnumerator StartAction(ButtonProperty bp, int key)
    {
        bp.SetOn();
        yield return new WaitForSeconds(this.wait_time_);
        bp.SetNormal();
        bp.SelectedSpriteNameIndex++;
        if (this.actionList.ContainsKey(key))
        {
            this.actionList[key]();
        }
        this.isRunning = false;
    }

    public void SetActiveGroup(string groupName)
    {
        // First throws if no group is running or no group has that name.
        this.buttonGroup.First((ButtonGroup b) => b.IsRunning).IsRunning = false;
        this.buttonGroup.First((ButtonGroup b) => b.GroupName == groupName).IsRunning = true;
    }

    public void SetCompletedAction(int key, Action action)
    {
        // An existing key keeps its first action; a later one for the same key is ignored.
        if (!this.actionList.ContainsKey(key))
        {
            this.actionList.Add(key, action);
        }
    }

    public void RemoveCompletedAction(int key)
    {
        // Removing a key that is not present does nothing.
        if (this.actionList.ContainsKey(key))
        {
            this.actionList.Remove(key);
        }
    }

    public static void SetInstance(GuideButton gb)
    {
        GuideButton.guideButton = gb;
    }

    public void IncreaseSelectedSpriteNameIndex(tk2dSprite sprite)
    {
        if (!this.waiting)
        {
            base.StartCoroutine(this.WaitInc(sprite));
        }
    }

    /// <summary>
    /// Advances the index of the first group button that uses this sprite (First throws if none
    /// does), then holds the waiting flag for wait_time_.
    /// </summary>
    private IEnumerator WaitInc(tk2dSprite sprite)
    {
        this.waiting = true;
        (from bp in this.buttonGroup.SelectMany((ButtonGroup bg) => bg.ButtonProperty)
         where bp.ButtonSprite.GetInstanceID() == sprite.GetInstanceID()
         select bp).First<ButtonProperty>().SelectedSpriteNameIndex++;
        yield return new WaitForSeconds(this.wait_time_);
        this.waiting = false;
    }

    public static GuideButton Instance()
    {
        return GuideButton.guideButton;
    }

        public void StartShine(tk2dSprite sprite, string onName, string offName, Action actionAfterCompleted)
        {
            // Skipped when the sprite already has a ShineButton, so one sprite never gets two at
            // once.
            if (sprite.GetComponent<ShineButton>() == null && GuideButton.IsEnable)
            {
                sprite.gameObject.AddComponent<ShineButton>().StartShine(sprite, onName, offName, this.wait_time_, actionAfterCompleted);
            }
        }

    private void Start()
    {
        // The guide prompts are laid out before OnStart, which reads the pos_x_ they leave behind.
        if (this.allowAdjustButtonPosition)
        {
            this.AdjustButtonPos();
        }
        this.OnStart();
    }

    private void Update()
    {
        // Guide prompts are handled first, then the group actions.
        if (this.is_running_)
        {
            this.UpdateGuide();
        }
        this.OnUpdate();
    }

    /// <summary>
    /// Places guide_param_ from last to first, so the last entry sits rightmost, starting start_x_
    /// in from pos_x_ (480 - 40 = 440 for the first right edge).
    /// </summary>
    private void AdjustButtonPos()
    {
        this.pos_x_ -= this.start_x_;
        for (int i = 0; i < this.guide_param_.Length; i++)
        {
            tk2dSprite sprite = this.guide_param_[this.guide_param_.Length - 1 - i].Sprite;
            Bounds bounds = sprite.GetBounds();
            this.pos_x_ -= bounds.max.x;
            ExtensionManager.LocalPositionX(sprite.transform, this.pos_x_);
            ExtensionManager.LocalPositionY(sprite.transform, this.pos_y_);
            this.pos_x_ += bounds.min.x;
            this.pos_x_ -= this.space_x_;
        }
    }

    public void UpdateGuide()
    {
        VitaButtonInput vitaButtonInput = VitaButtonInput.Instance();
        // Every prompt whose mask is pressed fires in the same frame, and each press starts its
        // own coroutine even if an earlier one is still waiting.
        for (int i = 0; i < this.guide_param_.Length; i++)
        {
            GuideButton.GuideParam guideParam = this.guide_param_[i];
            if (vitaButtonInput.IsButtonDown(guideParam.ButtonFlag))
            {
                base.StartCoroutine(this.Notify(guideParam));
            }
        }
    }

    /// <summary>
    /// The target is called at once, before the wait, whereas StartAction runs its callback only
    /// after the wait.
    /// </summary>
    private IEnumerator Notify(GuideButton.GuideParam param)
    {
        param.SetOnSprite();
        param.Complete();
        yield return new WaitForSeconds(this.wait_time_);
        param.SetNormalSprite();
    }
}
