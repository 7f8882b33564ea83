/*
 * Tags an action player class with the handler id the factory keys it by; subclasses do not
 * inherit the tag.
 */
using System;

namespace Galletor.Hunter.Combat
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ActionHandlerAttribute : Attribute
    {
        public ActionHandlerAttribute(string handlerId)
        {
            HandlerId = handlerId;
        }
        
        public string HandlerId { get; set; }
    }
}
