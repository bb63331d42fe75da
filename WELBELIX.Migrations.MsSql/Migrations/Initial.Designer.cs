using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using WELBELIX.Infrastructure;

namespace WELBELIX.Migrations.MsSql.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260801000000_Initial")]
    public partial class Initial
    {
    }
}
