/*
 * Empty list subclass holding CLHS2DAnimEventTemplate events, identified by animation name index.
 */
using UnityEngine;

namespace TALDELOR
{
 public class CLHS2DAnimEventTemplateList : CLHSAnimEventTemplateListBase<CLHS2DAnimEventTemplate>
 {
 }
}
