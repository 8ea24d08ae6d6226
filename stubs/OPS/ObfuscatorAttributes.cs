// Stands in for the obfuscator's attributes (OPS.Obfuscator.Attribute): markers only.
using System;

namespace OPS.Obfuscator.Attribute
{
    [AttributeUsage(AttributeTargets.All)]
    public class DoNotRenameAttribute : System.Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public class DoNotObfuscateClassAttribute : System.Attribute { }
}
