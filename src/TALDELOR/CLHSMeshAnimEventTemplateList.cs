/*
 * Empty list subclass holding CLHSMeshAnimEventTemplate events, identified by animation name
 * index.
 */
using UnityEngine;

namespace TALDELOR
{
 public class CLHSMeshAnimEventTemplateList : CLHSAnimEventTemplateListBase<CLHSMeshAnimEventTemplate>
 {
 }
}
