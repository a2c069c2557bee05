// State of an activity reward, as sent in the activity data "status" field.
public enum ActivityStatus
{
    Running = 0,
    NotReceive = 1,
    CanReceive = 2,
    Finished = 3
}
