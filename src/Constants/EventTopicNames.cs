/*
 * Inherits every event topic name of the interface-level EventTopicNames and adds none.
 */
namespace LANNOLOR.Welrilio.PropertyExplorer.Constants
{
    public class EventTopicNames : Interface.Constants.EventTopicNames
    {
    }
}
