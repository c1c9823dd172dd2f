/*
 * Lua-facing player with two helpers: one blocks running and one refills stamina to the maximum.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using Adventure;
using Haunted;

namespace Scene.Map
{
    public class MapPlayerCharacterForLua : MapPlayerCharacter
    {
        public MapPlayerCharacterForLua()
        {

        }

        public void SetProhibitRun( bool value )
        {
            prohibit_run = value;
        }

        public void SetStaminaMax()
        {
            stamina = max_stamina;
        }

    }
}
