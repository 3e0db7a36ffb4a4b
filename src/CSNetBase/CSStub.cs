/*
 * Base class whose ProcessPacket override receives each dispatched incoming packet.
 */
using UnityEngine;

namespace CSNetBase
{
    public class CSStub
    {
        public CSStub()
        {
        }
        public virtual void ProcessPacket(ref CSInPacket InPacket)
        {
        }
    }
}
