/*
 * Checks the seal portal's data layer end to end on the in-memory XPO store. Each test connects
 * through ConnectionHelper, builds business objects in one Session and commits them. It then reads
 * them back through a new Session, so the values come from the store and not from the first
 * session's objects. The tests cover which tables a connection makes and when, concurrent commits,
 * fields and both ends of associations, subclass queries, aggregated deletes, unique indexes,
 * string sizes and key generation. xUnit builds a new instance for each test, so the constructor's
 * connect runs before every test.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Siegelportal.Module.BusinessObjects.Siegelportal;

// Connecting, master data, seal stock, documents, deleting and the rules the business objects declare,
// through ConnectionHelper and sessions on XpoDefault.DataLayer.
public class DataTests {
    public DataTests() {
        // The setting is set before Connect so that the in-memory provider is chosen, and one test
        // later clears it.
        Environment.SetEnvironmentVariable("SIEGELPORTAL_CONNECTION", "XpoProvider=InMemoryDataStore");
        ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema, true);
    }

    [Fact]
    public void Thread_safe_Connect_makes_every_table_and_stores_through_it() {
        // The last name is not a class table: it is the association table of a many-to-many pair,
        // which XPClassInfo.Tables adds beside each class's level tables.
        string[] tables = ["INNUNG", "KUNDE", "ARTIKEL", "ARTIKELINNUNGBEZUG", "VERPACKUNG", "ROLLEBASE", "Rolle", "BOGEN",
            "LIEFERSCHEINKOPF", "LIEFERSCHEINPOSITION", "RECHNUNGSKOPF", "BEWEGUNGBASE", "RECHNUNGSPOSITION", "RETOURE", "KOLLI",
            "LAGERBEWEGUNG", "FEHLNUMMER", "WARENEINGANGKOPF", "WARENEINGANGPOSITION", "OFFENEBESTELLUNG",
            "ArtikelInnungBezugReferencesBewegungBase"];
        Assert.Equal(tables.Order(), XpoDefault.DataLayer.ConnectionProvider.GetStorageTablesList().Order());

        var session = new Session();
        var innung = new Innung(session) { Innungsnr = "I1" };
        session.CommitChanges();
        // A new Session has nothing cached, so the value comes from the store, and the key it
        // looks up was given during the commit.
        Assert.Equal("I1", new Session().GetObjectByKey<Innung>(innung.ID).Innungsnr);
    }

    [Fact]
    public void Connect_makes_tables_on_first_use_only_where_the_option_allows() {
        // Without the second argument the test expects an empty store, so tables appear only as a
        // commit first touches them: InMemoryDataStore.Table creates one because DatabaseAndSchema
        // allows it.
        ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema);
        var store = XpoDefault.DataLayer.ConnectionProvider;
        Assert.Empty(store.GetStorageTablesList());
        var session = new Session();
        new Innung(session);
        session.CommitChanges();
        // Only INNUNG appears because the commit asks the store only for the level tables of what
        // it saves.
        Assert.Equal(["INNUNG"], store.GetStorageTablesList());

        XpoDefault.DataLayer = ConnectionHelper.GetDataLayer(AutoCreateOption.SchemaAlreadyExists);
        session = new Session();
        new Innung(session);
        // With SchemaAlreadyExists, CanCreate is false, so UpdateSchema makes nothing and the
        // commit's first Table("INNUNG") call throws inside ModifyData.
        Assert.Throws<InvalidOperationException>(session.CommitChanges);
    }

    [Fact]
    public void Without_the_setting_Connect_fails_naming_the_provider() {
        Environment.SetEnvironmentVariable("SIEGELPORTAL_CONNECTION", null);
        var error = Assert.Throws<NotSupportedException>(() => ConnectionHelper.Connect(AutoCreateOption.DatabaseAndSchema, true));
        // The message comes from XpoDefault.GetConnectionProvider, which names the provider of the
        // connection string it rejects.
        Assert.Contains("MSSqlServer", error.Message);
    }

    [Fact]
    public void Sessions_on_several_threads_commit_without_losing_data() {
        // Each thread uses its own sessions, and ModifyData raises LastKey on a table copy under
        // the store's one lock. 8 threads times 25 commits therefore give 200 distinct keys with
        // no commit lost.
        Parallel.For(0, 8, thread => {
            for (var i = 0; i < 25; i++) {
                var session = new Session();
                new Innung(session) { Innungsnr = $"{thread}-{i}" };
                session.CommitChanges();
            }
        });
        Assert.Equal(200, new XPCollection<Innung>(new Session()).Select(i => i.ID).Distinct().Count());
    }

    [Fact]
    public void Master_data_is_read_back_with_its_fields_and_both_ends() {
        var session = new Session();
        var innung = new Innung(session) { Innungsnr = "I1", Name = "Fleischer", AnlageBenutzer = "anna", AnlageDatum = new DateTime(2026, 1, 2) };
        new Kunde(session) { Kundennr = "K1", Innung = innung, Name1 = "Meier", Rabatt = 3 };
        var artikel = new Artikel(session) { Artikelnr = "A1", VP_ID = new Verpackung(session) { VP_ID = "VP1" } };
        new ArtikelInnungBezug(session) { Artikel = artikel, Innung = innung, Bestand = 5, Preis = 120 };
        session.CommitChanges();

        var reload = new Session();
        var i = reload.GetObjectByKey<Innung>(innung.ID);
        // Values are stored as given, so the DateTime and the strings come back unchanged.
        Assert.Equal(("I1", "Fleischer", "anna", new DateTime(2026, 1, 2)), (i.Innungsnr, i.Name, i.AnlageBenutzer, i.AnlageDatum));
        var kunde = Assert.Single(i.Kundes);
        // kunde.Innung equals i because Load first looks in the session's map by root type and key
        // and returns the instance already loaded.
        Assert.Equal(("K1", "Meier", 3, i), (kunde.Kundennr, kunde.Name1, kunde.Rabatt, kunde.Innung));
        var a = reload.FindObject<Artikel>(new BinaryOperator("Artikelnr", "A1"));
        Assert.Equal("VP1", a.VP_ID.VP_ID);
        // The reverse end is found by querying Artikel rows whose VP_ID column holds the
        // packaging's key, and the identity map yields the same instance a.
        Assert.Same(a, Assert.Single(a.VP_ID.Artikels));
        var bezug = Assert.Single(a.ArtikelInnungBezugs);
        Assert.Same(bezug, Assert.Single(i.ArtikelInnungBezugs));
        Assert.Equal((5, 120), (bezug.Bestand, bezug.Preis));
    }

    [Fact]
    public void A_query_for_RolleBase_returns_every_kind_of_roll_as_itself() {
        var session = new Session();
        var innung = new Innung(session);
        var verpackung = new Verpackung(session);
        var kolli = new Kolli(session) { Rollennr = "K1", Kollinr = "KO1", Innungsnr = innung };
        new Rolle(session) { Rollennr = "R1", VP_ID = verpackung, Kollinr = kolli, IstGeoeffnet = 1, Innungsnr = innung };
        new Bogen(session) { Rollennr = "B1", Bogennr = "BO1", Siegelmenge = 40, Innungsnr = innung };
        new Fehlnummer(session) { Rollennr = "F1", Fehlnr = "17", Innungsnr = innung };
        session.CommitChanges();

        // Each row of the root table carries the assembly-qualified type name, so Load creates a
        // Bogen, Fehlnummer, Kolli or Rolle. Ordered by Rollennr, B1, F1, K1 and R1 give the
        // expected type order.
        var rolls = new XPCollection<RolleBase>(new Session()).OrderBy(r => r.Rollennr).ToList();
        Assert.Equal([typeof(Bogen), typeof(Fehlnummer), typeof(Kolli), typeof(Rolle)], rolls.Select(r => r.GetType()));
        Assert.Equal(("BO1", 40), (((Bogen)rolls[0]).Bogennr, ((Bogen)rolls[0]).Siegelmenge));
        Assert.Equal("17", ((Fehlnummer)rolls[1]).Fehlnr);
        var rolle = (Rolle)rolls[3];
        Assert.Equal(1, rolle.IstGeoeffnet);
        Assert.Same(rolle, Assert.Single(((Kolli)rolls[2]).Rolles));
        Assert.Same(rolle, Assert.Single(rolle.VP_ID.Rolles));
        // One Innung holds all four rolls, whatever their subclass, because the association query
        // runs over RolleBase.
        Assert.Equal(rolls, rolle.Innungsnr.RolleBases.OrderBy(r => r.Rollennr));
    }

    [Fact]
    public void Documents_and_movements_keep_their_lines_and_links() {
        var session = new Session();
        var innung = new Innung(session);
        var kunde = new Kunde(session) { Innung = innung };
        var artikel = new Artikel(session);
        var preis = new ArtikelInnungBezug(session) { Artikel = artikel, Innung = innung, Preis = 250 };
        var rolle = new Rolle(session) { Innungsnr = innung };
        var lieferschein = new Lieferscheinkopf(session) { Liefernr = "L1", Kundennr = kunde, Innungsnr = innung };
        var lieferposition = new Lieferscheinposition(session) { Liefernr = lieferschein, Rollennr = rolle, Artikelnr = artikel, Menge = 100, Innungsnr = innung };
        var rechnung = new Rechnungskopf(session) { Rechnungsnr = "RE1", Kundennr = kunde, Innungsnr = innung };
        new Rechnungsposition(session) { Rechnungsnr = rechnung, LieferNummer = lieferposition, Preis = preis, Rollennr = rolle, Innungsnr = innung };
        new Retoure(session) { Retournr = "RT1", Kundennr = kunde, Rollennr = rolle, Innungsnr = innung };
        new Lagerbewegung(session) { Belegnr = "LB1", Rollennr = rolle, Innungsnr = innung };
        var bestellung = new OffeneBestellung(session) { Bestellnr = "B1", Innungsnr = innung };
        var wareneingang = new WareneingangKopf(session) { Wareneingangnr = "W1", Bestellnr = bestellung, Innungsnr = innung };
        new WareneingangPosition(session) { Wareneingangnr = wareneingang, Rollennr = rolle, Innungsnr = innung };
        // Both ends are fresh, so LinkList starts empty lists without reading the store, and the
        // commit writes one row to the association table.
        preis.BewegungBases.Add(lieferposition);
        session.CommitChanges();

        var reload = new Session();
        var k = reload.GetObjectByKey<Kunde>(kunde.ID);
        var lp = Assert.Single(Assert.Single(k.Lieferscheinkopfs).Lieferscheinpositions);
        Assert.Equal(100, lp.Menge);
        var rp = Assert.Single(Assert.Single(k.Rechnungskopfs).Rechnungspositions);
        Assert.Same(lp, rp.LieferNummer);
        Assert.Same(rp, Assert.Single(lp.Rechnungspositions));
        // The link added from the price side at 685 is read back from the delivery line's end.
        Assert.Same(rp.Preis, Assert.Single(lp.ArtikelInnungBezugs));
        Assert.Equal(250, rp.Preis.Preis);
        Assert.Equal("RT1", Assert.Single(k.Retoures).Retournr);
        var we = Assert.Single(reload.GetObjectByKey<OffeneBestellung>(bestellung.ID).WareneingangKopfs);
        Assert.Equal("W1", Assert.Single(we.WareneingangPositions).Wareneingangnr.Wareneingangnr);
        var roll = reload.GetObjectByKey<RolleBase>(rolle.ID);
        // Five movement kinds hang on one roll, and their names are sorted because the session
        // gives no order that is fixed across kinds.
        Assert.Equal([typeof(Lagerbewegung), typeof(Lieferscheinposition), typeof(Rechnungsposition), typeof(Retoure), typeof(WareneingangPosition)],
            roll.BewegungBases.Select(b => b.GetType()).OrderBy(t => t.Name));
        Assert.Equal(roll.BewegungBases, roll.Innungsnr.BewegungBases);
    }

    [Fact]
    public void Deleting_deletes_the_aggregated_chain_and_clears_other_references() {
        var session = new Session();
        var innung = new Innung(session);
        var kunde = new Kunde(session) { Innung = innung };
        var lieferschein = new Lieferscheinkopf(session) { Innungsnr = innung };
        var position = new Lieferscheinposition(session) { Liefernr = lieferschein };
        var bestellung = new OffeneBestellung(session);
        var wareneingang = new WareneingangKopf(session) { Bestellnr = bestellung };
        var eingang = new WareneingangPosition(session) { Wareneingangnr = wareneingang };
        session.CommitChanges();

        var delete = new Session();
        // Deleting the Innung deletes what its aggregated collections hold, down the chain to the
        // delivery lines, and unlinks its other collections, such as its customers.
        delete.Delete(delete.GetObjectByKey<Innung>(innung.ID));
        delete.Delete(delete.GetObjectByKey<OffeneBestellung>(bestellung.ID));
        // Delete loaded the customer into this session while walking Kundes, and Link set its
        // Innung to null, so GetObjectByKey returns that instance.
        Assert.Null(delete.GetObjectByKey<Kunde>(kunde.ID).Innung);
        // The delete has not been committed, so a new Session still finds the row.
        Assert.NotNull(new Session().GetObjectByKey<Innung>(innung.ID));
        delete.CommitChanges();

        var reload = new Session();
        Assert.Null(reload.GetObjectByKey<Innung>(innung.ID));
        Assert.Null(reload.GetObjectByKey<Lieferscheinkopf>(lieferschein.ID));
        Assert.Null(reload.GetObjectByKey<BewegungBase>(position.ID));
        Assert.Null(reload.GetObjectByKey<WareneingangKopf>(wareneingang.ID));
        Assert.Null(reload.GetObjectByKey<BewegungBase>(eingang.ID));
        // Clearing the reference marked the customer dirty, so the commit rewrote its row with a
        // null Innung instead of deleting it.
        Assert.Null(reload.GetObjectByKey<Kunde>(kunde.ID).Innung);
    }

    [Fact]
    public void Unique_indexes_reject_a_repeat_at_commit_and_write_nothing() {
        var session = new Session();
        var innung = new Innung(session) { Innungsnr = "I1" };
        new Artikel(session) { Artikelnr = "A1" };
        var twin = new Artikel(session) { Artikelnr = "A1" };
        // The two articles repeat A1 in a unique index, so the index check inside ModifyData
        // throws.
        Assert.Throws<InvalidOperationException>(session.CommitChanges);
        // The catch resets every key the failed commit gave, and since ModifyData swaps in its
        // table copies only after success, the store stays empty.
        Assert.Equal(0, innung.ID);
        Assert.Empty(new XPCollection<Innung>(new Session()));
        twin.Artikelnr = null;
        // Rows whose index values include null are skipped by the uniqueness check, so this
        // article and the one whose number was cleared can both have no number.
        new Artikel(session);
        session.CommitChanges();

        new Kunde(session) { Kundennr = "K1", Innung = innung };
        new Kunde(session) { Kundennr = "K1", Innung = new Innung(session) };
        // The same Kundennr under two different Innung objects commits, so the index covers the
        // Innung as well.
        session.CommitChanges();
        new Kunde(session) { Kundennr = "K1", Innung = innung };
        Assert.Throws<InvalidOperationException>(session.CommitChanges);

        var movements = new Session();
        var rolle = new Rolle(movements);
        var artikel = new Artikel(movements);
        new Lagerbewegung(movements) { Rollennr = rolle, Artikelnr = artikel };
        new Retoure(movements) { Rollennr = rolle, Artikelnr = artikel };
        // Both movements share one base table, and the check reads every row of that level, so the
        // same roll and article across two subclasses counts as a repeat.
        Assert.Throws<InvalidOperationException>(movements.CommitChanges);
    }

    [Fact]
    public void Strings_longer_than_their_size_are_rejected_at_commit() {
        var session = new Session();
        var innung = new Innung(session) { AnlageBenutzer = new string('x', 51) };
        // The limit for AnlageBenutzer is 50, so 51 characters fail before the store is touched.
        Assert.Throws<InvalidOperationException>(session.CommitChanges);
        innung.AnlageBenutzer = new string('x', 50);
        // UpdateBenutzer allows 100, the same limit XPMemberInfo uses when a property has no Size
        // attribute.
        innung.UpdateBenutzer = new string('x', 101);
        Assert.Throws<InvalidOperationException>(session.CommitChanges);
        innung.UpdateBenutzer = new string('x', 100);
        session.CommitChanges();
    }

    [Fact]
    public void Keys_are_given_at_commit_rising_per_table() {
        var session = new Session();
        Innung first = new(session), second = new(session);
        var rolle = new Rolle(session);
        var bogen = new Bogen(session);
        // Keys stay 0 until CommitChanges gives them.
        Assert.Equal((0, 0), (first.ID, rolle.ID));
        session.CommitChanges();
        // Sorted because the commit walks a hash set of changed objects, so which of the two gets
        // 1 is not fixed.
        Assert.Equal([1, 2], new[] { first.ID, second.ID }.Order());
        // Rolle and Bogen share the root table's LastKey, so their keys come from one counter and
        // are 1 and 2 between them.
        Assert.Equal([1, 2], new[] { rolle.ID, bogen.ID }.Order());
        // After the commit the identity map holds the new key, so lookups return the live
        // instance.
        Assert.Same(first, session.GetObjectByKey<Innung>(first.ID));
    }

    [Fact]
    public void A_one_to_many_association_is_kept_from_both_ends() {
        var session = new Session();
        Innung innung = new(session), other = new(session);
        var set = new Kunde(session) { Innung = innung };
        var added = new Kunde(session);
        // Adding to a one-to-many collection only sets the reference on the customer through Link.
        innung.Kundes.Add(added);
        Assert.Same(innung, added.Innung);
        // The owner is fresh, so GetCollection filters the session's objects in creation order and
        // gives set before added.
        Assert.Equal([set, added], innung.Kundes);
        session.CommitChanges();

        var reload = new Session();
        var i = reload.GetObjectByKey<Innung>(innung.ID);
        var k = reload.GetObjectByKey<Kunde>(added.ID);
        Assert.Equal(2, i.Kundes.Count());
        // Removing from a one-to-many end sets the customer's Innung to null.
        i.Kundes.Remove(k);
        Assert.Null(k.Innung);
        k.Innung = reload.GetObjectByKey<Innung>(other.ID);
        Assert.Same(k, Assert.Single(k.Innung.Kundes));
        reload.CommitChanges();
        Assert.Equal(set.ID, Assert.Single(new Session().GetObjectByKey<Innung>(innung.ID).Kundes).ID);
    }

    [Fact]
    public void A_many_to_many_link_shows_at_both_ends_once() {
        var session = new Session();
        var bezug = new ArtikelInnungBezug(session);
        var bewegung = new Lagerbewegung(session);
        bezug.BewegungBases.Add(bewegung);
        // The second Add finds the link already in the list and returns, so the link is stored
        // once.
        bewegung.ArtikelInnungBezugs.Add(bezug);
        Assert.Same(bezug, Assert.Single(bewegung.ArtikelInnungBezugs));
        session.CommitChanges();

        var reload = new Session();
        var b = reload.GetObjectByKey<BewegungBase>(bewegung.ID);
        var z = Assert.Single(b.ArtikelInnungBezugs);
        Assert.Same(b, Assert.Single(z.BewegungBases));
        // Removing from one end also takes the owner out of the other end's list, and the removal
        // is queued so that the commit deletes the association row.
        z.BewegungBases.Remove(b);
        Assert.Empty(b.ArtikelInnungBezugs);
        reload.CommitChanges();
        Assert.Empty(new Session().GetObjectByKey<ArtikelInnungBezug>(bezug.ID).BewegungBases);
    }
}
