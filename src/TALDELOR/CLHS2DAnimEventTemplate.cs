/*
 * Empty CLHSAnimEventTemplateBase subclass used as the event type for CLHS2DAnimInfo lists.
 */
using UnityEngine;

namespace TALDELOR
{
 public class CLHS2DAnimEventTemplate : CLHSAnimEventTemplateBase
 {
 }
}
