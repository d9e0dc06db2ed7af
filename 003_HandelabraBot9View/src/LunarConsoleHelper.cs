/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class LunarConsoleHelper : MonoBehaviour
    {

    }
}
