/*
 * Enumerates senses; INVALID marks anything other than touch, vision or hearing.
 */
namespace KnowledgeSystem
{
	public enum SENSE
	{
		TOUCH	= 0,
		VISION	= 1,
		HEARING	= 2,
		INVALID	= 3
	}
}
