/*
 * Empty CLHSAnimEventTemplateBase subclass used as the event type for mesh animation lists.
 */
using UnityEngine;

namespace TALDELOR
{
 public class CLHSMeshAnimEventTemplate : CLHSAnimEventTemplateBase
 {
 }
}
