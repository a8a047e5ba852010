// Stands in for the Amazon S3 bucket "update-files" of Mirror 3 (https://update-files.s3.ap-south-1.amazonaws.com/), used by DownloaderAWS.
//
// Usage: node s3-server.js [--port N] [--data DIR] [--source DIR]
//   --port    port to listen on (127.0.0.1)     env S3_PORT,       default 4568
//   --data    s3rver data directory              env S3_DATA_DIR,   default a fresh /tmp/s3-update-files-XXXXXX (removed on exit)
//   --source  folder whose files are loaded       env S3_SOURCE_DIR, default /work/main/stubs/UpdateServer
//             into the bucket (relative path = key, e.g. HOUpdates/Tordarix.lst)
// Credentials: access key S3RVER, secret key S3RVER (s3rver's defaults).
// Prints "S3 stand-in ready: ..." once the bucket is loaded and the server listens.
'use strict';

const fs = require('fs');
const os = require('os');
const path = require('path');
const S3rver = require('s3rver');
const S3Object = require('s3rver/lib/models/object');

const BUCKET = 'update-files';
const ADDRESS = '127.0.0.1';

function parseArgs(argv) {
    const options = {};
    for (let i = 0; i < argv.length; i++) {
        const match = /^--([a-z]+)(?:=(.*))?$/.exec(argv[i]);
        if (!match) {
            throw new Error('Unknown argument: ' + argv[i]);
        }
        options[match[1]] = match[2] !== undefined ? match[2] : argv[++i];
    }
    return options;
}

// Files under dir, and the folders that hold no file directly (only sub folders, or nothing).
function listTree(dir, result, isRoot) {
    let hasFile = false;
    for (const entry of fs.readdirSync(dir, { withFileTypes: true })) {
        const fullPath = path.join(dir, entry.name);
        if (entry.isDirectory()) {
            listTree(fullPath, result, false);
        } else if (entry.isFile()) {
            result.files.push(fullPath);
            hasFile = true;
        }
    }
    if (!hasFile && !isRoot) {
        result.folders.push(dir);
    }
    return result;
}

async function loadFolder(server, sourceDir) {
    const tree = listTree(sourceDir, { files: [], folders: [] }, true);
    const toKey = (fullPath) => path.relative(sourceDir, fullPath).split(path.sep).join('/');
    for (const file of tree.files) {
        const key = toKey(file);
        const stat = fs.statSync(file);
        await server.store.putObject(new S3Object(BUCKET, key, fs.createReadStream(file), {
            'content-type': 'binary/octet-stream',
        }));
        // Keep the source file's modification time as the object's LastModified.
        fs.utimesSync(server.store.getResourcePath(BUCKET, key, 'object'), stat.atime, stat.mtime);
    }
    // s3rver leaves a folder out of a delimited listing (CommonPrefixes) when it holds only sub folders;
    // an empty "folder/" object (as the S3 console's "Create folder" makes) gets it listed, as on Amazon S3.
    for (const folder of tree.folders) {
        await server.store.putObject(new S3Object(BUCKET, toKey(folder) + '/', Buffer.alloc(0), {
            'content-type': 'application/x-directory',
        }));
    }
    return tree.files.length;
}

async function main() {
    const args = parseArgs(process.argv.slice(2));
    const port = Number(args.port || process.env.S3_PORT || 4568);
    const sourceDir = path.resolve(args.source || process.env.S3_SOURCE_DIR || '/work/main/stubs/UpdateServer');
    let dataDir = args.data || process.env.S3_DATA_DIR;
    const temporaryDataDir = !dataDir;
    if (temporaryDataDir) {
        dataDir = fs.mkdtempSync(path.join(os.tmpdir(), 's3-update-files-'));
        process.on('exit', () => fs.rmSync(dataDir, { recursive: true, force: true }));
    } else {
        dataDir = path.resolve(dataDir);
        fs.mkdirSync(dataDir, { recursive: true });
    }

    const server = new S3rver({
        address: ADDRESS,
        port: port,
        directory: dataDir,
        silent: !process.env.S3_VERBOSE,
        configureBuckets: [{ name: BUCKET, configs: [] }],
    });

    await server.configureBuckets();
    let count = 0;
    if (fs.existsSync(sourceDir)) {
        count = await loadFolder(server, sourceDir);
    } else {
        console.error('Source folder ' + sourceDir + ' not found; bucket ' + BUCKET + ' starts empty.');
    }

    const address = await server.run();

    const shutdown = () => {
        server.close(() => process.exit(0));
        // Idle keep-alive connections would hold close() open.
        server.httpServer.closeAllConnections();
        setTimeout(() => process.exit(0), 1000).unref();
    };
    process.on('SIGINT', shutdown);
    process.on('SIGTERM', shutdown);

    console.log('S3 stand-in ready: http://' + address.address + ':' + address.port + '/' + BUCKET + '/ ('
        + count + ' files from ' + sourceDir + ', data in ' + dataDir + ')');
}

main().catch((err) => {
    console.error(err && err.stack ? err.stack : err);
    process.exit(1);
});
