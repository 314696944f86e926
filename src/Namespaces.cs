// Namespaces that first-commit files import with `using` but whose own code is not part of this source.
namespace MiscUtils {}
namespace SolveNix.Models {}
namespace GaltaTo {}
namespace Legacy.Database {}
namespace Web.Gen3 {}
namespace ValterenResourceManagement {}
namespace Utils {}
namespace SchemaUtils {}
namespace HeavyDutyInspector {}
namespace Midgard {}
namespace Com.Galnovio.P31 {}
namespace io.fabrica.visualfx.particles {}
namespace TellMeMore.com {}
namespace Privetor.Zombie.Client {}
