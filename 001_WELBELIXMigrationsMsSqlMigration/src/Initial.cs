using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace WELBELIX.Migrations.MsSql.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
    }
}
