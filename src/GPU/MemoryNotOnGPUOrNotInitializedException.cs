/*
 * Exception with only a parameterless constructor, so it carries no custom message.
 */
using System;

namespace EldaVan.GPU
{
    class MemoryNotOnGPUOrNotInitializedException : Exception
    {
        public MemoryNotOnGPUOrNotInitializedException()
        {
        }
    }
}
