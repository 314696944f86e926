// Stand-in for the Prime31 REST kit: the game only names its namespace.
namespace P31RestKit
{
}
