/*
 * A fixed NPC whose model is set either from the serialized model_obj_ or by a caller. Each model
 * it sets gets a MapNpcAnimator, and the black aura is turned on.
 */
using UnityEngine;
using UniLua;
using Haunted.Database;

namespace Scene.Map
{
    /// <summary>
    /// 固定館内NPC
    /// </summary>
    public class MapNpc : MapCharacterForLua
    {
        [SerializeField]
        private GameObject model_obj_;
        [SerializeField]
        private RuntimeAnimatorController animator_controller_;

        public MapNpc()
        {
        }

        protected override void Start()
        {
            base.Start();

            // Falls back to the serialized model only if no model was set before base.Start
            // returned. It uses the prefab's name, a scale of 1, and the serialized controller, so
            // model_obj_ must be assigned in that case.
            if (model_object_ == null)
            {
                SetModelObject(model_obj_.name, 1f, animator_controller_);
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        public override void SetModelObject(string model_name, float model_scale, RuntimeAnimatorController animator_controller)
        {
            // パーティクル見えるよ
            black_aura_visible_ = true;

            base.SetModelObject(model_name, model_scale, animator_controller);

            if (model_object_ != null)
            {
                // Each model that is set successfully gets a new MapNpcAnimator, which becomes
                // character_animator_.
                var animator = model_object_.AddComponent<MapNpcAnimator>();
                character_animator_ = animator;
            }
        }
    }
}
