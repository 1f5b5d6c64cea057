/*
 * The data a FriendsEvent hands its listeners; no friends service raises one here, so it carries nothing.
 */
public class FriendsEventData
{
}
