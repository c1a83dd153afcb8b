// Stand-ins for the Unity plug-ins (filled folder by folder).
namespace Plugins { }
